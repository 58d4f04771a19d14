using System;
using UnityEngine;

/// <summary>
/// The player's body: runs by the input axis, jumps from the ground and once more in the air,
/// slides down a wall it presses into and jumps off it. It is the player's health: a killing hit
/// plays blood, sends OnPlayerDied and removes the body.
/// </summary>
[RequireComponent(typeof(Rigidbody2D), typeof(PlayerInput))]
public class Player : MonoBehaviour, IHealth
{
	[SerializeField] private float speed = 5;
	[SerializeField] private float jumpSpeed = 8;
	[SerializeField] private float secondJumpSpeed = 7;
	[SerializeField] private float slideSpeed = 2;
	[SerializeField] private Vector2 wallJumpSpeed = new Vector2(5, 8);
	[SerializeField] private float wallJumpTime = 0.2f;
	[SerializeField] private Vector2 groundOffset = new Vector2(0, -0.5f);
	[SerializeField] private float groundRadius = 0.1f;
	[SerializeField] private LayerMask groundMask;
	[SerializeField] private ForwardChecker forwardChecker;
	[SerializeField] private int health = 1;

	/// <summary>
	/// Raised once per change with the last and the next state.
	/// </summary>
	public event Action<PlayerState, PlayerState> onStateChanged = delegate { };

	public int Health => health;

	private PlayerState state;
	private Rigidbody2D body;
	private PlayerInput input;
	private bool secondJump;
	private float wallJumpEnd;

	private void Awake()
	{
		body = this.GetRequiredComponent<Rigidbody2D>();
		input = this.GetRequiredComponent<PlayerInput>();
	}

	private void FixedUpdate()
	{
		var grounded = Physics2D.OverlapCircle(body.position + groundOffset, groundRadius, groundMask) != null;
		var facing = Mathf.Sign(transform.localScale.x);
		var x = input.horizontal;
		// The wall is the one the forward rays see while the axis presses toward it.
		var wall = !grounded && forwardChecker.any && x * facing > 0;
		var velocity = body.velocity;
		var next = state;
		if (grounded)
		{
			secondJump = true;
		}
		if (Time.fixedTime >= wallJumpEnd)
		{
			velocity.x = x * speed;
			if (x != 0)
			{
				facing = Mathf.Sign(x);
			}
		}
		var jump = input.jump;
		input.jump = false;
		if (jump && grounded)
		{
			velocity.y = jumpSpeed;
			next = PlayerState.Jumping;
		}
		else if (jump && wall)
		{
			// Off the wall and away from it; the axis is ignored for wallJumpTime.
			facing = -facing;
			velocity = new Vector2(facing * wallJumpSpeed.x, wallJumpSpeed.y);
			wallJumpEnd = Time.fixedTime + wallJumpTime;
			next = PlayerState.WallJumping;
		}
		else if (jump && secondJump)
		{
			secondJump = false;
			velocity.y = secondJumpSpeed;
			next = PlayerState.SecondJumping;
		}
		else if (grounded && velocity.y <= 0)
		{
			next = x != 0 ? PlayerState.Running : PlayerState.Standing;
		}
		else if (wall && velocity.y <= 0)
		{
			velocity.y = Mathf.Max(velocity.y, -slideSpeed);
			next = PlayerState.Sliding;
		}
		else if (velocity.y < 0)
		{
			next = PlayerState.Falling;
		}
		body.velocity = velocity;
		var scale = transform.localScale;
		scale.x = Mathf.Abs(scale.x) * facing;
		transform.localScale = scale;
		SetState(next);
	}

	private void SetState(PlayerState next)
	{
		if (next == state)
		{
			return;
		}
		var last = state;
		state = next;
		onStateChanged(last, next);
	}

	/// <summary>
	/// A dead body takes no more damage, so one death is sent once.
	/// </summary>
	public void ApplyDamage(int damage, DamageType damageType)
	{
		if (health <= 0)
		{
			return;
		}
		health -= damage;
		if (health <= 0)
		{
			SceneSingleton<SceneEffects>.sceneInstance.PlayBlood(transform.position);
			Messenger.Invoke(Events.OnPlayerDied);
			Destroy(gameObject);
		}
	}
}
