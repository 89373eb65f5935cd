/*
 * Wraps a car GameObject so callers can query and drive it through one object. It gathers the
 * car's body parts, lights, controller, wheels and trigger scripts. The constructor decides
 * whether the car is a full vehicle or only a model: with no RCCCarControllerV2, rcc compares null
 * and isModelOnly returns true. Parking-mode, speed and sound calls go through rcc, so they need a
 * full car. loadCarUpgradeParts applies the active player's saved part choices and body color.
 */
using UnityEngine;
using UnityEngine.UI;


using DorteTor;


public class DORVANEX_CarController_API
{
	/// <summary>
	/// Null when the car has no BodyParts script; hasBodyParts tests this, and setPlate needs it
	/// set.
	/// </summary>
	private DORVANEX_CarController_BodyParts body;
	public DORVANEX_CarController_Lights lights { get; private set; }
	private DORVANEX_CarController_Wheels wheels;

	// triggerlar ile collider secimi icin
	private DORVANEX_CarController_CollisionDetection[] collisionDetection;

	private RCCCarControllerV2 rcc;

	public CarUpgradeParts carUpgradeParts { get; private set; }
  
	public DORVANEX_CarController_API( GameObject car, DORVANEX_CarController_CollisionDetection.delegate_set_collider collision_function )
	{
		// Matches the stop below with delete set, which logs the time and clears the name so later
		// cars can time the constructor again.
		Timer.start ("DORVANEX_CarController_API new()");

		body = car.GetComponent<DORVANEX_CarController_BodyParts> ();
		lights = car.GetComponent<DORVANEX_CarController_Lights>();

		try{
			rcc = car.GetComponent<RCCCarControllerV2> ();

			// optimizasyon icin wheel script'ini disable edilebiliyor
			if( ! rcc.dorvanex_CarController_Wheels_enabled ) {
				wheels = null;
			} else {
				wheels = rcc.dorvanex_wheels;
			}

			// garage ui'da kullanilan muzik satin alma'nin kullanmasi icin eklenen
			collisionDetection = car.transform.GetComponentsInChildren<DORVANEX_CarController_CollisionDetection>();
			// The error is logged only for a full car; a model-only car without triggers passes
			// silently.
			if( collisionDetection.Length == 0 && ! isModelOnly()) {
				LogManager.LogError( "[DORVANEX_CarController_API] collision detection script not found" );
			}
			else {				
				for (int i = 0; i < collisionDetection.Length; i++) {
					// Every trigger child gets the same callback, so entering any of them reports
					// the collider to the caller.
					collisionDetection [i].collision_changed = collision_function;
				}
			}
		}
		catch{
			// Any exception above lands here and is logged as a model-only car, leaving later
			// fields as far as they got.
			LogManager.Log ("[DORVANEX_CarController_API] arac sadece model gorevi goruyor : "+DORVANEX_Welbelix_Utility.getGameObjectPath(car));
		}
		
		if( hasBodyParts() ) {
			carUpgradeParts = car.GetComponent<CarUpgradeParts>();
			if( carUpgradeParts == null )
			{
				Debug.LogError("HATA: Prefab hatali. Arac uzerinde CarUpgradeParts yok");
			}
		}
		// Set last; isThisCar, setColor and loadCarUpgradeParts read it.
		gameObject = car;

		Timer.stop ("DORVANEX_CarController_API new()", true, true);
	}
	
	public GameObject gameObject{ get; private set; }
	public bool isModelOnly()
	{
		return rcc == null;
	}
	public bool hasBodyParts()
	{
		return body != null;
	}
	
	// Parking Mode Stuff
	
	public void parkingMode_lockGear(bool status) {
		rcc.parkingMode.gearLocked = status;
	}

	public DORVANEX_ParkingMode.DORVANEX_GearType parkingMode_getGear() {
		return rcc.parkingMode.current_inputGear;
	}

	public float getSpeed() {
		return rcc.parkingMode.getSpeed();
	}

	public DORVANEX_ParkingMode.DORVANEX_GearType parkingMode_setGear(DORVANEX_ParkingMode.DORVANEX_GearType gear) {
		return rcc.parkingMode.setGear(gear);
	}
	
	public bool isThisCar(GameObject go)
	{
		// Compares instance IDs, so two clones of one prefab never match each other.
		return gameObject.GetInstanceID() == go.GetInstanceID();
	}
	
	public static bool isPart(GameObject go)
	{
		throw new System.Exception("FIXME : not implemented");
	}

	public void setColor(string category, Color color )
	{
		gameObject.GetComponent<CarUpgradeParts> ().setColor (category, color);
	}	

	// carUpgradePartsLoader'i tekini gameobject'e ekliyip
	// DORVANEX_CarController_API sadece tek bir fonk kullaniyor
	public void loadCarUpgradeParts()
	{
		if( carUpgradeParts == null ) return;

		PlayerData.PlayerCar_v1 activeCar= PlayerData.readActivePlayerCar();
		// For each category, an empty saved name falls back to defaultPart; objects named exactly
		// that are shown and all others hidden, so an unknown name hides the whole category.
		foreach( string category in carUpgradeParts.upgradeParts.Keys )
		{
			string partName = activeCar.getSelectedPartName( category );
			if( string.IsNullOrEmpty(partName) ) {
				partName = carUpgradeParts.upgradeParts[category].defaultPart;
			}
			foreach( GameObject part in carUpgradeParts.upgradeParts[category].list)
			{
				part.SetActive( part.name == partName );
			}
		}

		// Body color is applied after the parts are switched, so the newly shown parts get it too.
		gameObject.GetComponent<CarUpgradeParts> ().setColor ("body",activeCar.getColor() );
	}

	public void setPlate( string text ) {
		body.setPlate(text);
	}

	public void muteAllSounds( bool mute ) {
		rcc.muteAllSounds( mute );
	}
}
