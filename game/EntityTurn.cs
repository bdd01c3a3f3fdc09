using UnityEngine;

[System.Serializable]
[RequireComponent (typeof (EntityMain))]
public class EntityTurn : MonoBehaviour {
	
	public float fullTurnTime;
	/// <summary>
	/// Sentinel for no turn in progress; TurningIsOn compares against it exactly.
	/// </summary>
	private int TIME_OFF = -1;
	private EntityMain entityMain;
	private Transform character;
	private float prevAngle;
	private float nextAngle;
	private float timeCurrent;
	private float timeEnd;


	public EntityTurn () {
		fullTurnTime = 0.5f;
	}


	public virtual void Start () {
		entityMain = (EntityMain) transform.GetComponent (typeof (EntityMain));
		character = transform.Find("EntityCommonAtts/Character");		

		//inicializa los atributos de control del giro
		prevAngle = character.transform.rotation.eulerAngles.y;
		nextAngle = prevAngle;
		timeCurrent = TIME_OFF;
		timeEnd = 0;
	}
	
	public virtual void LateUpdate () {
			
			if (!TurningIsOn ())
				return;
			
			timeCurrent += Time.deltaTime;
			
			//se interpola el tiempo
			float angle;
			// Linear interpolation; a 90 degree turn with fullTurnTime 0.5 takes 0.25 seconds.
			if (timeCurrent < timeEnd)
				angle = prevAngle + (nextAngle - prevAngle) * timeCurrent / timeEnd;
			else {
				timeCurrent = TIME_OFF;
				angle = nextAngle;
			}
			
			Quaternion rotation = character.transform.rotation;
			Vector3 euler = rotation.eulerAngles;
			euler.y = angle;
			rotation.eulerAngles = euler;
			character.transform.rotation = rotation;
	}
	
	//gira según donde esté un punto en el mundo
	public virtual void turnFromPos (float posX, float posZ, bool forced) {
		// Atan2 of x then z gives a Unity y angle measured from +z; for example a point straight
		// along +x gives 90.
		turn ((float) Mathf.Atan2 (posX - transform.position.x, 
						   		  posZ - transform.position.z)  * 180 / Mathf.PI, forced);
	}
	
	//en el actual modelo de personaje, seta el nuevo ángulo con la velocidad angular propia del personaje
	public virtual void turn (float newNextAngle, bool forced){		
		//si ya tenemos el ángulo, no hay que girar
		if (character.transform.rotation.eulerAngles.y == newNextAngle)
			return;
		
		if (forced){
			timeCurrent = TIME_OFF;
			Quaternion rotation = character.transform.rotation;
			Vector3 euler = rotation.eulerAngles;
			euler.y = newNextAngle;
			rotation.eulerAngles = euler;
			character.transform.rotation = rotation;
		}else{		
			prevAngle = character.transform.rotation.eulerAngles.y;
			nextAngle = newNextAngle;
			
			//si el giro va a pasar por el valor 360/0 se corrige o gira para el otro lado
			float resultado = (nextAngle-prevAngle);
			
			// Keeps the turn to the short way round: going from 350 to 10 gives a difference of
			// -340, so the target becomes 370 and the turn is 20 degrees.
			if (resultado > 180) nextAngle -= 360;
			else if (resultado < -180) nextAngle += 360;

			//y con esto calculamos el tiempo (tendría que ser una division, pero multiplicando es igual!)	
			float abs = nextAngle-prevAngle;
			
			if (abs < 0)
				abs = -abs;
			
			// Time scales with the angle, so a full 180 degree turn takes fullTurnTime.
			timeEnd = fullTurnTime * abs / 180.0f;
			timeCurrent = 0;
			
		} 
	}
	
	public virtual bool TurningIsOn (){
		return (timeCurrent != TIME_OFF);
	}
	
	public virtual float GetTurningAngle () {
		return character.transform.rotation.eulerAngles.y;
	}

	public virtual float GetTurningAngleNext () {
		return nextAngle;
	}
	
}
