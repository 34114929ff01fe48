/*
 * Moves an animal's rigidbody from moveDirection. Act clamps the input, Move sets horizontal
 * velocity and turning, and UpdateAnimator feeds the animator and tilts the model into turns.
 * FixedUpdate can align the body to the surface below by raycast, and Update plays or pauses the
 * move sound based on the measured speed. The land trigger keeps onGround true while any ground,
 * obstacle or default-layer object touches it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveAbility : PassiveAbility
{
	public float moveSpeed = 1f;
	public float speedMultiplyer = 1f;
	public float rotateSpeed = 90f;
	/// <summary>
	/// Roll in degrees at full forward and full turn; zRotateOffset is the sideways shift of the
	/// model at that full roll.
	/// </summary>
	public float zRotateAngle = 30f;
	public float zRotateOffset = 2f;
	/// <summary>
	/// Scales backward input in Act; at 0.3, a full reverse of -1 becomes -0.3.
	/// </summary>
	public float maxMoveBackSpeed = 0.3f;
	/// <summary>
	/// Caps the y part of the blended forward vector in FixedUpdate, which limits how steeply the
	/// body pitches up.
	/// </summary>
	public float maxUpCoefficient = 0.6f;
	[Header("Move")]
	public Vector3 moveDirection;
	public bool rotateToGround = false;
	public LayerMask layerMask;
	public bool rotateZ;
	public bool rotationSlowsAnimation = false;
	public AudioClip moveSound;
	protected AudioSource moveAudioSource;
	protected Vector3 totalVelocity;

	/// <summary>
	/// Distance moved since the last frame divided by refreshTime; only the move sound uses it.
	/// </summary>
	private float velocity;

	Vector3 lastPosition;
	bool moveSoundPlaying = false;

	public GameObject flyButton;
	Endurance endurance;
	FlyAbility flyAbility;

	[HideInInspector]
	public bool onGround;
	public PlayerTriggerCollider landTrigger;
	int groundLayer, obstacleLayer, defaultLayer;
	[SerializeField]
	List<GameObject> grounds;

	public override void AbilityAwake()
	{
		base.AbilityAwake();
		moveAudioSource = GetComponent<AudioSource>();
		endurance = GetAbility<Endurance>();
		flyAbility = GetAbility<FlyAbility>();
		
		if (moveAudioSource == null)
		{
			moveAudioSource = animal.audioSource;
		}

		groundLayer = LayerMask.NameToLayer("Ground");
		obstacleLayer = LayerMask.NameToLayer("Obstacles");
		defaultLayer = LayerMask.NameToLayer("Default");

		grounds = new List<GameObject>();
		if (landTrigger)
		{
			landTrigger.itemCheckers.Add(this);
		}
	}

	protected virtual void FixedUpdate()
	{
		if (rotateToGround)
		{
			RaycastHit hit;
			// The ray starts 0.2 above the body along its up axis, so a body resting on the
			// surface still hits that surface.
			Ray ray = new Ray(animal.transform.position + animal.transform.up * .2f,
				-animal.transform.up);
			if (Physics.Raycast(ray, out hit, 10f, layerMask.value, QueryTriggerInteraction.Ignore))
			{
				// Blending at deltaTime times 8 eases the up and forward vectors toward the hit
				// normal over several frames instead of snapping.
				Vector3 normalVector = Vector3.Lerp(animal.transform.up, hit.normal, Time.deltaTime * 8f);
				Vector3 forwardVector = Vector3.Lerp(animal.transform.forward,
					Vector3.Cross(animal.transform.right, hit.normal), Time.deltaTime * 8f);
				if (forwardVector.y > maxUpCoefficient)
				{
					forwardVector.y = maxUpCoefficient;
				}
				animal.transform.LookAt(animal.transform.position + forwardVector, normalVector);
				
				animal.transform.eulerAngles = animal.transform.eulerAngles.XY();
			}
			else
			{
				// If nothing lies below along the body's own down axis, a world-down ray of length
				// 100 is tried so a tilted body can still realign.
				ray.direction = Vector3.down;
				if (Physics.Raycast(ray, out hit, 100f, layerMask.value, QueryTriggerInteraction.Ignore))
				{
					Vector3 normalVector = Vector3.Lerp(animal.transform.up, hit.normal, Time.deltaTime * 8f);
					Vector3 forwardVector = Vector3.Lerp(animal.transform.forward,
						Vector3.Cross(animal.transform.right, hit.normal), Time.deltaTime * 8f);
					if (forwardVector.y > maxUpCoefficient)
					{
						forwardVector.y = maxUpCoefficient;
					}
					animal.transform.LookAt(animal.transform.position + forwardVector, normalVector);
					
					animal.transform.eulerAngles = animal.transform.eulerAngles.XY();
				}
			}
		}
	}

	protected virtual void Update()
	{
		if (moveSound != null)
		{
			velocity = Vector3.Distance(lastPosition, animal.transform.position) / refreshTime;
			// Above 0.8 the clip starts and below 0.3 it pauses. In between, the sound keeps its
			// state, so small changes in speed do not toggle it.
			if (velocity > .8f)
			{
				if (moveAudioSource.isPlaying == false)
				{
					moveAudioSource.clip = moveSound;
					moveAudioSource.volume = 10f;
					moveAudioSource.Play();
				}
			}
			else if (velocity < .3f)
			{
				moveAudioSource.Pause();
			}
		}

		if (animal != null)
		{
			lastPosition = animal.transform.position;
		}
	}

	public override void Act()
	{
		base.Act();
		if (moveDirection.z < 0f)
		{
			moveDirection.z *= maxMoveBackSpeed;
		}
		if (moveDirection.magnitude > 1f)
		{
			moveDirection.Normalize();
		}
		Move();
		UpdateAnimator();
		// The fly button shows only while flying is off and endurance is at least 30 percent of
		// its maximum.
		if (flyAbility && flyButton && endurance)
		{
			if (flyAbility.active)
			{
				flyButton.SetActive(false);
			}
			else
			{
				flyButton.SetActive(endurance.Value >= endurance.maxValue * .3f);
			}
		}
	}

	protected virtual void UpdateAnimator()
	{
		if (animal.animator)
		{
			// The 0.3 added for turns is taken off before the blend and added back afterwards. For
			// example, a stored 1.3 while turning blends from 1.0.
			float f = Mathf.Lerp(
				          animal.animator.GetFloat("moveForward") -
				          (Mathf.Abs(moveDirection.x) > .3f ? .3f : 0f),
				          moveDirection.z * speedMultiplyer,
				          Time.deltaTime * 12f);
			animal.animator.SetFloat("moveForward", f + (Mathf.Abs(moveDirection.x) > .3f ? .3f : 0f));
			animal.animator.SetFloat("rotate", moveDirection.x);
			{
				RotateModel(f);
			}
		}
	}

	protected virtual void Move()
	{
		float coefficient = 1f;
		if (animal.transform.forward.y > 0f)
		{
			// When climbing, speed drops with tilt: a 30 degree tilt gives 1 - 30/90, about 0.67.
			coefficient = 1f - Vector3.Angle(Vector3.up, animal.transform.up) / 90f;

		}
		totalVelocity = animal.transform.forward.XZ().normalized * moveDirection.z * moveSpeed * speedMultiplyer * coefficient;
		// Keeps the current vertical velocity so gravity still acts.
		animal.rb.velocity = totalVelocity + animal.rb.velocity.Y();
		animal.transform.eulerAngles += Vector3.up * moveDirection.x * rotateSpeed * refreshTime;
	}

	void RotateModel(float forward)
	{
		if (forward > 0f && rotateZ)
		{
			Transform modelTransform = animal.animator.transform;
			// Roll grows with forward speed and turn input; zRotateAngle 30, forward 1 and turn
			// 0.5 give -15.
			float angle = -zRotateAngle * forward * moveDirection.x;
			Vector3 eul = modelTransform.eulerAngles;
			// When the current roll reads above 180, the target is shifted by 360 so Lerp stays on
			// the same side of the wrap.
			if (eul.z > 180)
				angle += 360;
			modelTransform.eulerAngles = Vector3.Lerp(modelTransform.eulerAngles,
				modelTransform.eulerAngles.XY(angle), Time.deltaTime * 4f);
			float z = modelTransform.eulerAngles.z;
			if (z > 180f)
				z -= 360f;
			// Turns the roll into a sideways shift; -15 degrees with offset 2 and angle 30 gives
			// -1.
			z *= zRotateOffset / zRotateAngle;
			modelTransform.localPosition = modelTransform.localPosition.YZ(z);
		}
	}

	protected override void OnActivate()
	{
		base.OnActivate();
		if (animal.animator)
		{
			animal.animator.SetInteger("moveType", 0);
		}
	}

	protected override void OnDeactivate()
	{
		base.OnDeactivate();
		// Clears onGround and undoes the model tilt and offset left by RotateModel.
		onGround = false;
		if (animal.animator)
		{
			Transform modelTransform = animal.animator.transform;
			modelTransform.localRotation = Quaternion.identity;
			modelTransform.localPosition = Vector3.zero;
		}
	}

	public override bool CheckItem(GameObject item)
	{
		// Only these three layers count as ground, and returning true claims the item.
		if (item.layer == groundLayer || item.layer == obstacleLayer || item.layer == defaultLayer)
		{
			grounds.Add(item);
			onGround = true;
			return true;
		}
		return false;
	}

	public override void UncheckItem(GameObject item)
	{
		base.UncheckItem(item);
		if (item.layer == groundLayer || item.layer == obstacleLayer || item.layer == defaultLayer)
		{
			grounds.Remove(item);
			if (grounds.Count == 0)
			{
				onGround = false;
			}
		}
	}
}
