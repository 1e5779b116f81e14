/*
 * Drives one thrown pet from launch to landing or death, and reports the outcome to SpawnScript.
 * Its State setter fires OnCatStateChanged and the CatStateChanged event only on a real change.
 * SpawnScript's LaunchAnimal and IdleJump set Flying, which plays the flying sound. 2D collisions
 * are handled by the other object's tag: a flying pet that reaches the podium with no base becomes
 * the base and gets a Tower, and one that touches another cat is parented to the base. Misses go
 * through RemoveCurrentPet, and Kill tosses the pet away and destroys it one second later.
 */
using UnityEngine;

public class CatScript : MonoBehaviour {

	//---------------------------------------------------------------------------------------------------
	// Constants
	//---------------------------------------------------------------------------------------------------
	private const float IDLE_JUMP_FORCE =	20.0f;
    private const float BASE_MASS = 80.0f;

    //---------------------------------------------------------------------------------------------------
    // Exported Variables
    //---------------------------------------------------------------------------------------------------
    public int type;
    public Tower tower;
	
	private AudioClip _flyingSound;
	/// <summary>
	/// Setting this also assigns the AudioSource clip, so _source must already be cached by Awake;
	/// SpawnScript sets it right after Instantiate, when Awake has already run.
	/// </summary>
	public AudioClip flyingSound {
		get { return _flyingSound; }
		set
		{ 
			_flyingSound = value;
			_source.clip = value;
		}
	}

	// Game Info
	public static Vector3 HighestCatPosition = Vector3.zero;

	// Events of the cat (currently only used for the state)
	public event System.Action<CatState> CatStateChanged;

	// Internal State
	public CatState _state;
	/// <summary>
	/// Assigning the current state again does nothing, so the sound and the event run once per real
	/// transition.
	/// </summary>
	public CatState State
	{
		get { return _state; }
		set
		{
			if (value != _state)
			{
				_state = value;
				OnCatStateChanged(_state);
			}
		}
	}
	
	// Cached members
	private Renderer _spriteRenderer;
	private Rigidbody2D _rigidbody2D;
	private AudioSource _source;

	void Awake ()
	{
		_rigidbody2D = gameObject.GetComponent<Rigidbody2D>();
		// The renderer may sit on a child, and Rotate turns that renderer's transform rather than
		// the physics body.
		_spriteRenderer = GetComponentInChildren<Renderer>();
		_source = gameObject.GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update()
	{	
		// Only a flying pet in the play state is checked; past x = ±4 world units it counts as
		// lost, so x = 4.1 sends it to RemoveCurrentPet.
		if (State == CatState.Flying && UIManager.Instance.CurrentState == "play")
		{
			if (transform.position.x > 4 || transform.position.x < -4)
				SpawnScript.Instance.RemoveCurrentPet(this, true);
		}
	}
	
	void OnDestroy() 
	{
		// Clears the spawn pause that Kill set, so the next pet can spawn once this pet's delayed
		// Destroy has run; the check covers teardown when the spawner is already gone.
		if (SpawnScript.Instance)
			SpawnScript.Instance.waitToSpawn = false;
	}
	
	void OnCollisionEnter2D(Collision2D collider)
	{
		if (collider.gameObject.tag == "Ground")
		{
			// A tower pet touching the ground collapses the whole tower only when more than two
			// pets are tracked; with two or fewer, this pet alone is removed like any missed
			// landing.
			if (State == CatState.OnTower && SpawnScript.Instance.PetCount > 2)
				SpawnScript.Instance.RemoveAllPets();
			else
			{
				AudioPlayer.Instance.PlaySound("catLandedGround");
				SpawnScript.Instance.RemoveCurrentPet(this, true);
			}
		}
		else if (collider.gameObject.tag == "Podium")
		{
			// With no base yet, any pet reaching the podium becomes the base; once a base exists,
			// a pet that is not on the tower and touches the podium counts as a miss.
			if (SpawnScript.Instance.FirstPet == null)
				SetCatOnTower(true);
			else if (State != CatState.OnTower)
			{
				AudioPlayer.Instance.PlaySound("catLandedGround");
				SpawnScript.Instance.RemoveCurrentPet(this, true);
			}
		}
		else if (collider.gameObject.tag == "Cat")
		{
			// A flying pet that still has its Rigidbody2D joins the tower on touching a cat; the
			// null check excludes pets whose body SetCatOnTower has already destroyed.
			if (_rigidbody2D != null && gameObject != SpawnScript.Instance.FirstPet && State == CatState.Flying)
				SetCatOnTower(false);
            else if (collider.gameObject.GetComponent<CatScript>().State == CatState.OnTower 
                && State == CatState.Flying)
					SpawnScript.Instance.RemoveAllPets();
		}

		else if (collider.gameObject.tag == "Plattform")
		{
			// A flying pet that lands on a platform is parked in OnPlattform; a tower pet touching
			// a platform collapses the tower.
			if (State == CatState.Flying)
				State = CatState.OnPlattform;
			else if (State == CatState.OnTower)
				SpawnScript.Instance.RemoveAllPets();
		}
		
	}
	
	void OnCollisionStay2D(Collision2D collider)
	{
		
	}
	
	/// <summary>
	/// With isFirstPet true the pet becomes the base: it keeps its Rigidbody2D, gets BASE_MASS and
	/// a Tower, and scores after 2 s. Otherwise it becomes a child of the base, loses its own
	/// physics so it moves with the base, and scores at once.
	/// </summary>
	void SetCatOnTower(bool isFirstPet)
	{
		State = CatState.OnTower;
		
		if (!isFirstPet)
		{
			transform.parent = SpawnScript.Instance.FirstPet.transform;
			// Nulling the field after Destroy makes AddForce do nothing and lets Kill add a fresh
			// body later.
			Destroy(_rigidbody2D);
			_rigidbody2D = null;
			RaiseScore();
            UIManager.Instance.AddTweenLabel(transform);
		}
        else
        {
            _rigidbody2D.freezeRotation = false;
            _rigidbody2D.mass = BASE_MASS;
            tower = gameObject.AddComponent<Tower>();
            // The call is delayed by name through Invoke; RaiseScore returns early if the pet is
            // killed in the meantime.
            Invoke("RaiseScore", 2.0f);

        }       

		AudioPlayer.Instance.PlaySound("catLanded");
		
		// Update Highest Cat Position
        HighestCatPosition = gameObject.transform.position;

        // Change Layer
		gameObject.layer = LayerMask.NameToLayer("Tower");

		// Forget reference
		SpawnScript.Instance.CurrentPet = null;
		
		// Add count
		SpawnScript.Instance.tempCount++;


        #region Tutorial
        // Tutorial progress depends on MenuManager.Step and this pet's type, which
        // InstantiateNewAnimal copies from that same Step. Stacking a type 2 pet during step 2
        // stops spawning, queues the save menu and freezes the base's rotation.
        if (MenuManager.Instance.Step == 1 && type == 1)
        {
            MenuManager.Instance.Step = 2;
        }
        else if (MenuManager.Instance.Step == 2 && type == 2 && !isFirstPet)
        {
            SpawnScript.Instance.canSpawn = false;
            UIManager.Instance.WaitToShowMenu("saveImage");
            SpawnScript.Instance.FirstPet.GetComponent<Rigidbody2D>().freezeRotation = true;
        }
        #endregion
    }

	void RaiseScore()
	{
		if (State == CatState.Killed)
			return;

		ScoreManager.Instance.IncreaseScore();
		Podest.Instance.IncreaseCounter();

		// The snow icon is updated only while both the tutorial step and the pet type are below 2,
		// for example step 1 with type 1; in every other case it is hidden.
		if (MenuManager.Instance.Step < 2 && type < 2)
			UIManager.Instance.UpdateSnowIconDisplay();
		else
			UIManager.Instance.HideSnowIconDisplay();
	}

	void OnCatStateChanged (CatState state)
	{
		// Entering Flying plays the clip that was set through flyingSound, and this happens before
		// listeners are notified.
		if (state == CatState.Flying)
			_source.Play();
		
		if (CatStateChanged != null)
			CatStateChanged(state);
	}

	// Adds force to the cat and enables the animation
	public void AddForce (Vector2 force)
	{
		if (_rigidbody2D == null)
			return;
		
		// The horizontal impulse is cut to three quarters, so (8, 20) becomes (6, 20); this
		// applies to launches, idle jumps and Kill alike.
		force.x *= 0.75f;
		
		_rigidbody2D.AddForce(force, ForceMode2D.Impulse);
	}

	public void Rotate(float angle)
	{
		_spriteRenderer.transform.Rotate(0, 0, angle);
	}
	
	// The cat should kill itself, so Destroying a cat is not the way it should be done
	public void Kill(bool limitSoundVolume = false)
	{
		// Pauses spawning until this pet's OnDestroy clears the flag.
		SpawnScript.Instance.waitToSpawn = true;
		
		State = CatState.Killed;
		
		// Change parent & see if this object had a rigidBody2D attached
		transform.parent = SpawnScript.Instance.animalParent;

		Collider2D childCollider = gameObject.GetComponentInChildren<Collider2D>();
		// Disabling the first collider found in the hierarchy stops that collider from producing
		// further landings during the death toss.
		childCollider.enabled = false;
			
		// Create Rigidbody2D
		if (_rigidbody2D == null)
			_rigidbody2D = (Rigidbody2D)gameObject.AddComponent(typeof(Rigidbody2D));
		
		// Tower children have no body because SetCatOnTower destroyed it, so one is added first;
		// the velocity reset and mass 7 then give every killed pet the same kind of toss.
		_rigidbody2D.velocity = Vector2.zero;
		_rigidbody2D.mass = 7.0f;
		
		// The random impulse has x in −10..10 and y in 15..20, and AddForce then scales x by 0.75,
		// so a roll of (8, 17) is applied as (6, 17).
		float x = Random.Range(-10.0f, 10.0f);
		float y = Random.Range(15.0f, 20.0f);
		
		Vector2 force = new Vector2(x,y);
		
		AddForce(force);
		
		// RemoveAllPets passes true whenever it finds pets, turning each pet's AudioSource down to
		// 0.2.
		if (limitSoundVolume)
			_source.volume = 0.2f;
		
		// The object is destroyed one second later, so the toss is visible before it goes.
		Destroy(gameObject, 1);
	}

	public void IdleJump()
	{

		// Applies a straight-up impulse of 20 and sets Flying, so an idle pet is launched as if it
		// had been thrown.
		AddForce (new Vector2 (0, IDLE_JUMP_FORCE));
		State = CatState.Flying;
	}
}
