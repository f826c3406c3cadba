/*
 * Third-person chase camera that damps its yaw and height behind the rider, keeps a minimum
 * clearance above the ground, and runs blur and glow while boost is active. It registers with
 * GameEvents on Awake and can jump to the current spawn point through OnGotoLocation.
 */
using UnityEngine;

public class SnowCamera : MonoBehaviour 
{
	
	public Transform target;
	
	public Vector3 Offset = new Vector3(0, 2f, 10);
	public float HeightDamping = 2.0f;
	public float RotationDamping = 3.0f;
	
	private Ray ray = new Ray();
	private Vector3 tmpAngle = Vector3.zero;
	
	
	private Vector3 CurrentPosition = Vector3.zero;
	private Vector3 TargetPosition = Vector3.zero;
	
	private int GroundMask;
	private RaycastHit hit;
	
	public SnowboardController snowboarder;
	
	public float Distance;
	public float Height;
	
	public float angleOffset;
	
	MotionBlur Blur;
	GlowEffect Glow;
	
	
	private float wantedRotationAngle;
	
	private float MaxMouseAngleAdd = 1f;
	
	private Vector3 lastMouse;
	private Vector3 deltaMouse;
	private float heightAdd;
	
	void Awake()
	{
		GroundMask = 1 << LayerMask.NameToLayer("Ground");
		Blur = GetComponent<MotionBlur>();
		Glow = GetComponent<GlowEffect>();
		
		GameEvents.AddListener(gameObject);
	}
	
	void Start() 
	{
		if (target == null)
			return;
		
		// Places the camera Distance behind the target along world -z and Height above it.
		CurrentPosition = target.position;
		
		CurrentPosition.z -= Distance;
		CurrentPosition.y += Height;
		
		transform.position = CurrentPosition;
	}
	
	public void OnGotoLocation()
	{
		GameObject spawnGo = GameObject.Find(RideStateManager.Instance.CurrentPoint.SpawnPointID);
		if (spawnGo != null)
		{
			// Lands 3 units above the spawn object found by the current point's ID; nothing
			// happens if the object is not found.
			transform.position = spawnGo.GetComponent<Spawn>().transform.position + Vector3.up * 3.0f;
		}
	}
	
	private float EffectSmooth = 1f;
	
	private Vector3 GroundPos;
	private float fadeTime;
	private float effectValue;
	/// <summary>
	/// Alternate follow that trails behind the rider's velocity. Here HeightDamping drives the
	/// horizontal lerp and RotationDamping drives the vertical one.
	/// </summary>
	void NewUpdate()
	{
		if (target == null)
		{
			return;
		}
		
		TargetPosition  = target.position - snowboarder.Velocity.normalized * Distance;
		TargetPosition.y +=Height;
		
		float lastHeight = CurrentPosition.y;
		CurrentPosition = Vector3.Lerp(CurrentPosition, TargetPosition, Time.deltaTime * HeightDamping);
		CurrentPosition.y = Mathf.Lerp(lastHeight, TargetPosition.y, Time.deltaTime * RotationDamping);
		
		transform.position = CurrentPosition;
	}

	void LateUpdate () 
	{
		if (!target)
			return;		
		
		if (snowboarder.BoostActive)
		{
			// Effects stay at full strength while boosting, then fall by deltaTime each frame, so
			// they fade over about one second before both components are switched off.
			effectValue = 1;
			
			if (!Blur.enabled)
			{
				Blur.enabled = true;
			}
			
			if (!Glow.enabled)
			{
				Glow.enabled = true;
			}
			fadeTime = EffectSmooth;
			
			Glow.blurSpread = effectValue;
			Glow.glowIntensity = effectValue;
		}
		else
		if (effectValue > 0)
		{
			effectValue -= Time.deltaTime;
			Glow.glowIntensity = effectValue;
			Glow.blurSpread = effectValue;			
		}
		else
		{
			if (Blur.enabled)
			{
				Blur.enabled = false;
			}
			
			if (Glow.enabled)
			{
				Glow.enabled = false;
			}
		}
		
		tmpAngle.x = snowboarder.Velocity.x;
		tmpAngle.z = snowboarder.Velocity.z;

		deltaMouse = Input.mousePosition - lastMouse;
		heightAdd += deltaMouse.y * 0.1f;
		
		if (heightAdd > MaxMouseAngleAdd)
		{
			heightAdd = MaxMouseAngleAdd;
		}
		
		if (heightAdd < -MaxMouseAngleAdd)
		{
			heightAdd = -MaxMouseAngleAdd;
		}
		
		heightAdd = 0;
		
		// In the air or without control, rotation damping 0 freezes the yaw at its last value;
		// otherwise the camera eases toward the target's heading.
		if (snowboarder.Jump.IsJumping || !snowboarder.HasControl)
		{
			RotationDamping = 0;
			HeightDamping = 3f;
		}
		else
		{
			wantedRotationAngle = target.eulerAngles.y;
			
			RotationDamping = 1f;
			HeightDamping = 3f;
		}
		
		// Riding fakie turns the wanted heading by 180 degrees, which puts the camera on the other
		// side.
		if (snowboarder.Fakie < 0)
		{
			wantedRotationAngle += 180;
		}
		
		float currentAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;
		
		currentAngle = Mathf.LerpAngle (currentAngle, wantedRotationAngle, RotationDamping * Time.deltaTime);
		   
		Quaternion currentRotation = Quaternion.Euler(0, currentAngle, 0);
		 
		float wantedHeight = target.position.y + Height;
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, HeightDamping * Time.deltaTime);
		
		CurrentPosition = target.position;
		// With yaw 0 and Distance 10, the camera sits 10 units along world -z from the target.
		CurrentPosition -= currentRotation * Vector3.forward * Distance;
		CurrentPosition.y = currentHeight;
		
		ray.origin = CurrentPosition;
		ray.direction = Vector3.down;
		
		// Looks up to 10 units below the camera on the Ground layer. If the ground is 1.5 below
		// with Height 2, the camera is lifted to ground + 2.
		if (Physics.Raycast(ray, out hit, 10f, GroundMask))
		{
			GroundPos = hit.point;
			
			if ((CurrentPosition.y - GroundPos.y) < Height)
			{
				CurrentPosition.y = GroundPos.y + Height;
			}
			
			
			
		}
		
		// In the end zone the position is held, but LookAt still keeps the rider in frame.
		if (!RideStateManager.IsInEndZone)
		{
			transform.position = CurrentPosition;
		}
		
		transform.LookAt(target);
		lastMouse = Input.mousePosition;
	}
}
