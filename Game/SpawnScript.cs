/*
 * Runs the pet round. In the play state, each frame it checks for game over, spawns a pet from
 * snowBalls when none is waiting, drives the aiming arrow while the player drags, and makes an
 * untouched pet idle-jump. GameInput's ValidInput event calls LaunchAnimal, which pushes
 * CurrentPet and sets it Flying. CatScript then reports back through CurrentPet, tempCount,
 * RemoveCurrentPet and RemoveAllPets. children keeps spawned pets in order, so its first entry
 * becomes the tower base once it is OnTower, while waitToSpawn, canSpawn and waitForKillAll gate
 * spawning and game over.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnScript : MonoBehaviour {
	
	#region Singleton

	private static SpawnScript _instance;
	/// <summary>
	/// Found by scene search on first use and cached; once the cached object is destroyed, Unity's
	/// null check causes a new search.
	/// </summary>
	public static SpawnScript Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<SpawnScript>();
			}
			
			return _instance;
		}
	}   
	#endregion



    #region Public Members
    public Transform animalParent;
	public float MinArrowLength;
	public float IdleJumpTimer = 8.0f;
	
	public GameObject[] snowBalls;
	bool randomAnimalsSelected = false;
	
	#endregion
	
	#region Inspector		
	[SerializeField] private GameInput gameInput;
	#endregion

    #region Properties
    private Vector2 _spawnerDefaultLocalPosition;

	AnimalInfo _playerAnimalInfo;
	/// <summary>
	/// Setting a different animal also hands it to the arrow and raises the spawner by the
	/// half-height of the prefab's first sprite; an extents.y of 0.4 puts the spawner 0.4 above its
	/// default.
	/// </summary>
	AnimalInfo PlayerAnimalInfo
	{
		get { return _playerAnimalInfo; }
		set
		{
			if (_playerAnimalInfo != value)
			{
				_playerAnimalInfo = value;
				
				_arrowComponent._currentAnimal = value;
				
				SpriteRenderer firstSprite = value.prefab.GetComponentInChildren<SpriteRenderer>();
				
				gameObject.transform.localPosition = new Vector2(_spawnerDefaultLocalPosition.x, _spawnerDefaultLocalPosition.y + firstSprite.bounds.extents.y);
			}
		}
	}


	/// <summary>
	/// Counts every tracked pet, including the one being aimed and those still flying, not only the
	/// pets on the tower.
	/// </summary>
	public int PetCount
	{
		get { return children.Count; }
	}

	AnimalInfo[] randomAnimals = null;

	Tower _tower;
	
	List<CatScript> children = new List<CatScript>();

	public CatScript CurrentPet
	{
		get { return currentPet; }
		set { currentPet = value; }
	}

	/// <summary>
	/// Returns the oldest tracked pet only once it is OnTower; while that pet is still waiting,
	/// flying or parked, there is no base.
	/// </summary>
	public CatScript FirstPet
	{
		get
		{
			if (children.Count > 0 && children[0].State == CatState.OnTower)
				return children[0];
			
			return null;
		}
	}

    #endregion
    #region Private Members
    Vector3 _animalDefaultPosition = Vector3.zero;
    Vector3 _arrowDefaultPosition = Vector3.zero;
    /// <summary>
    /// CatScript's tutorial clears this to stop further spawns.
    /// </summary>
    public bool canSpawn = true;

    AimingArrow _arrowComponent;
    Transform _arrowTransform;
    Transform _arrowGhostTransform;

    bool _gotfirstAngle = false;
    float _firstAngle = 0.0f;

    /// <summary>
    /// Counts the time a waiting pet spends without being aimed, for IdleJump.
    /// </summary>
    float _timer = 0.0f;

    #endregion
    #region Public Methods

    void Awake()
    {
        // Captured before any PlayerAnimalInfo change moves the spawner, so that offset is always
        // applied from this baseline.
        _spawnerDefaultLocalPosition = transform.localPosition;

        // Requires child objects named Arrow and GhostArrow, with an AimingArrow component on
        // Arrow.
        _arrowTransform = transform.FindChild("Arrow");
        _arrowGhostTransform = transform.FindChild("GhostArrow");
        _arrowComponent = _arrowTransform.GetComponent<AimingArrow>();
    }

    // Use this for initialization
    void Start()
	{
		children = new List<CatScript>();
		// The arrow's scene position becomes the baseline that SetupAimingArrow shifts by the
		// pet's drift.
		_arrowDefaultPosition = _arrowTransform.position;
		
		SetAimingArrowsVisibility(false, true);
		Reset();
		// Subscribed here and removed in OnDestroy; this event is what launches pets.
		gameInput.ValidInput += LaunchAnimal;
	}
	
	// Update is called once per frame
	void Update()
	{
		// Nothing happens outside the play state or while the tutorial is open.
		if (UIManager.Instance.CurrentState != "play" || UIManager.Instance.tutorialOpen)
			return;
			
		if (UIManager.Instance.CurrentState == "play")
		{
			SetGameOver();

			// A new pet appears only when none is waiting, no killed pet's Destroy is pending and
			// the tutorial has not stopped spawning.
			if (!waitToSpawn && CurrentPet == null && canSpawn)
				InstantiateNewAnimal();

			if (CurrentPet != null)
			{
				SetupAimingArrow();
				
				// With IdleJumpTimer 8, a pet left unaimed for 8 s jumps. Subtracting rather than
				// zeroing keeps leftover time, so 8.01 s leaves 0.01 s, and any aiming resets the
				// count.
				if (!gameInput.IsAiming)
				{
					_timer += Time.deltaTime;

					if (_timer >= IdleJumpTimer)
					{
						_timer -= IdleJumpTimer;

						CurrentPet.IdleJump();
					}
				}
				else
				{
					_timer = 0.0f;
				}
			}
		}
	}
	
	void OnDestroy()
	{
		gameInput.ValidInput -= LaunchAnimal;
	}

    #endregion
    #region Private Methods
    void SetupAimingArrow()
	{
		if (gameInput.IsAiming == true)
		{
			// Update vector to most recent mouse position
			Vector2 vectorFromPushPointToMousePos = MyMath.GetCurrentAimVector(gameInput.PushPoint, gameInput.ThrowPower);
			
			// Do nothing while the drag is still too short
			if (vectorFromPushPointToMousePos.magnitude < 5.0f)
				return;
			
			// If the vector is 0 because of Barriers (or other reasons), then
			// give the aimline something it can work with to prevent zero division
			if (vectorFromPushPointToMousePos.magnitude == 0.0f)
				vectorFromPushPointToMousePos = new Vector2(0.0f, 1.0f);
			
			// Set Max size
			if (vectorFromPushPointToMousePos.magnitude > gameInput.MaxMagnitude)
				vectorFromPushPointToMousePos = vectorFromPushPointToMousePos.normalized * gameInput.MaxMagnitude;
			// Set Min size
			else if (vectorFromPushPointToMousePos.magnitude < MinArrowLength)
				vectorFromPushPointToMousePos = vectorFromPushPointToMousePos.normalized * MinArrowLength;

			// Lengthen or shorten the aim line based on drag length
			float scaling = 0.01f; 
			// The drag vector is ignored below 5 and clamped between MinArrowLength and
			// MaxMagnitude; the arrow length is 1/100 of the result, so a magnitude of 120 gives a
			// length of 1.2.
			_arrowComponent.Length = vectorFromPushPointToMousePos.magnitude * scaling;
			
			// Rotate to fit the correct angle
			float angle = MyMath.GetAimAngle(vectorFromPushPointToMousePos);
	
			// An angle inside the inclusive InvalidAimAngles range (x to y, using GetAimAngle's
			// 0–360 scheme) colours the arrow as invalid; here only the colour changes.
			bool isValid = true;
			
			if (angle >= gameInput.InvalidAimAngles.x && angle <= gameInput.InvalidAimAngles.y)
				isValid = false;
			
			_arrowComponent.SetColor(isValid);
			_arrowTransform.eulerAngles = new Vector3(0, 0, angle);

            // The arrow follows the pet's horizontal drift from its spawn point: a pet 0.3 left of
            // where it spawned puts the arrow 0.3 left of its default x, while y and z are kept.
            float x = _arrowDefaultPosition.x - ((_animalDefaultPosition.x - CurrentPet.transform.position.x));
            float y = _arrowTransform.transform.position.y;
            float z = _arrowTransform.transform.position.z;

            Vector3 position = new Vector3(x, y, z);

            _arrowTransform.position = position;

            _arrowComponent.UpdateGeometry();
			
			_arrowTransform.gameObject.SetActive(true);
		}
		else
		{
			// Not aiming hides the live arrow each frame.
			_arrowTransform.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// The prefab index and the pet type both come from MenuManager.Step, so snowBalls needs an
	/// entry for every step that is reached; PlayerAnimalInfo must be set first because the flying
	/// sound is read from it.
	/// </summary>
	void InstantiateNewAnimal()
	{	
		AimingArrowGhost.Instance.Show();

		GameObject go = Instantiate(snowBalls[MenuManager.Instance.Step], gameObject.transform.position, Quaternion.identity) as GameObject;
		go.transform.parent = animalParent;
		// petCounter only ever increases, so each pet gets its own name.
		go.name = "Pet_" + petCounter++;
		CatScript catScript = go.GetComponent<CatScript>();
		catScript.flyingSound = PlayerAnimalInfo.flyingSound;
		catScript.type = MenuManager.Instance.Step;
		
		children.Add(catScript);
		
		CurrentPet = catScript;
		
		// The spawn x is the reference point for the arrow offset in SetupAimingArrow.
		_animalDefaultPosition = go.transform.position;
	}
	
	void LaunchAnimal(Vector2 launchVector)
	{
		CatScript pet = CurrentPet;

		pet.AddForce(launchVector);
		pet.State = CatState.Flying;

		if (PetCount > 0)
		{
			// PetCount already includes this pet, so every launched pet gets a random whole-degree
			// sprite tilt of up to 25 degrees either way.
			float rotationAngle = Random.Range(25, -25);
			pet.Rotate(rotationAngle);
		}

		UIManager.Instance.ShowHelpButton(false);

		AimingArrowGhost.Instance.Hide();
		
		_arrowComponent.SaveArrowInGhost();
	}
	
	void SetGameOver()
	{
		// Game over waits until RemoveAllPets has set waitForKillAll and every pet under
		// animalParent has been destroyed, each one a second after its Kill; the state then
		// changes to over once and tracking is cleared.
		if (Instance.animalParent.childCount == 0 && waitForKillAll)
		{
			UIManager.Instance.SetState("over", false);
			waitForKillAll = false;
			children = new List<CatScript>();
		}
	}
	
	public void Reset()
	{
		// Resets only the idle timer, the ghost arrow (if present) and the input; tracked pets are
		// left to RemoveAnimalGameObjects.
		_timer = 0.0f;

		if (AimingArrowGhost.Instance != null)
		{
			AimingArrowGhost.Instance.Disable();
		}
		
		gameInput.Reset();
	}

	public void LoadPlayerPrefab()
	{
		// The ID is fixed at 0, so the branch always runs and the player animal is pool entry 0.
		int currentAnimalID = 0;

		if (currentAnimalID >= 0)
		{
			randomAnimalsSelected = false;
			PlayerAnimalInfo = AnimalPool.instance.GetAnimalWithID(currentAnimalID);
		}
	}
	
	public void SetAimingArrowsVisibility(bool showArrow = true, bool showGhost = true)
	{
		_arrowTransform.gameObject.SetActive(showArrow);
		_arrowGhostTransform.gameObject.SetActive(showGhost);
	}
	
	public void SetArrowDefaultPosition()
	{
		// GameLayoutElements calls this after moving the layout, so later arrow offsets start from
		// the new position.
		_arrowDefaultPosition = _arrowTransform.position;
	}
	
	public void RemoveCurrentPet(CatScript catScript, bool kill = true)
	{
		// With kill true the pet goes through Kill's toss and the heart display updates; with
		// false it is destroyed at once. In both cases it is taken out of children.
		if (kill)
		{
			catScript.Kill();
			UIManager.Instance.UpdateHeartIconDisplay();
		}
		else
		{
			Destroy(catScript.gameObject);
		}
		
		children.Remove(catScript);
	}
	
	int petCounter = 0;
	CatScript currentPet;
	
	public bool waitForKillAll = false;
	public bool waitToSpawn = false;
	
	public void RemoveAllPets()
	{
		// Kills every CatScript in the scene, not only the tracked ones, then sets waitForKillAll
		// so SetGameOver ends the round once animalParent is empty; limitSound is true whenever
		// any pet is found.
		AudioPlayer.Instance.PlaySound ("towerCrashes");
		
		CatScript[] catScripts = FindObjectsOfType<CatScript>();
		
		bool limitSound = catScripts.Length > 0;
		
		foreach (CatScript catScript in catScripts)
		{
			catScript.Kill(limitSound);
		}
		waitForKillAll = true;
	}
	
	public void RemoveAnimalGameObjects()
	{
		// Destroys everything under animalParent and clears tracking and the game-over flag, so
		// the round does not end the way it does after RemoveAllPets.
		List<GameObject> oldObjects = new List<GameObject>();
		foreach (Transform child in animalParent)
		{
			oldObjects.Add(child.gameObject);
		}
		oldObjects.ForEach(child => Destroy(child));
		children = new List<CatScript>();
		waitForKillAll = false;
	}
	
	/// <summary>
	/// CatScript increments this each time a pet joins the tower.
	/// </summary>
	public int tempCount = 0;
	public int lastTempCount = 0;


    public bool IsTowerFalling()
    {
        // False while there is no base; otherwise it reports the base Tower's IsFallen flag.
        return FirstPet ? FirstPet.tower.IsFallen : false;
    }
    #endregion
}
