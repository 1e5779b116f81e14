using UnityEngine;
using System.Collections.Generic;

public class BackgroundManager : MonoBehaviour {

	private static BackgroundManager _instance;
	public int BackgroundHeight;
	public GameObject BackgroundPrefab;

	private int _backgroundCount;
	private List<GameObject> _backgroundGameObjectList;

	public static BackgroundManager Instance {
		get {
			return _instance;
		}
	}

	void Awake() {
		_instance = this;
	}
	
	// Use this for initialization
	void Start () {
		_backgroundGameObjectList = new List<GameObject>();
		_backgroundCount = 0;
		// Start with two stacked tiles so there is always one above the first.
		InstantiateBackground();
		InstantiateBackground();
	}

	/// <summary>
	/// Instantiates new background prefab and adds to background list
	/// </summary>
	private void InstantiateBackground() {
		// Each tile is stacked one BackgroundHeight above the previous one. With BackgroundHeight
		// 10, the first three tiles sit at y 0, 10 and 20.
		var background = Instantiate(BackgroundPrefab, new Vector3(0, _backgroundCount * BackgroundHeight, 0), Quaternion.identity) as GameObject;
		
		background.transform.parent = gameObject.transform;
		_backgroundGameObjectList.Add(background);
		_backgroundCount++;
		// Adding a third tile makes Optimize destroy the oldest, so at most two tiles exist at any
		// time.
		Optimize();
	}

	/// <summary>
	/// Removes background gameobjects which are not currently visible
	/// </summary>
	private void Optimize()
	{
		// if list contains more than 2 elements, destroy first one
		if(_backgroundGameObjectList.Count > 2)
		{
			Destroy(_backgroundGameObjectList[0]);
			_backgroundGameObjectList.RemoveAt(0);
		}
	}

	public void CheckBackground() {

	}

	public void Reset() {
		// The count is cleared before rebuilding so the new tiles start again at y 0.
		_backgroundCount = 0;

		foreach(var gameObject in _backgroundGameObjectList)
		{
			Destroy(gameObject);
		}
		_backgroundGameObjectList.Clear();

		InstantiateBackground();
		InstantiateBackground();
	}
}
