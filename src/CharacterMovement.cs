/*
 * Drives one fighter as a state machine over CharacterActionState, turning controller input into
 * walking, blocking and attacks, and playing a sprite animation and sound for each state. Update
 * reads input only while the CombatGameManager passed to SetGameManager allows movement. If the
 * state changed during that step, Update restarts the animation and tries the new state's sound;
 * otherwise it advances the current animation. Punch, kick, special and damaged animations return
 * to IDLE when they end, and dying goes to DEAD. CharacterFighting reads the state and animation
 * frame to decide when a hit lands, and calls SetDamageTaken and SetDying to push this fighter
 * into reaction states.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterMovement : MonoBehaviour
{
	private enum CharacterActionState
	{
		IDLE,			//0
		WALKING,		//1
		PUNCHING,		//2
		KICKING,		//3
		DAMAGED,		//4
		BLOCKING,		//5
		SPECIAL,		//6
		DYING,			//7
		DEAD			//8
	}

	[SerializeField]
	private float m_animationFramesPerSecond = 12f;

	[SerializeField]
	private float m_walkingSpeed = 0.5f;

	/// <summary>
	/// Punching frame on which a punch connects; CharacterFighting deals damage only while this
	/// frame is showing.
	/// </summary>
	[SerializeField]
	private int m_punchContactIndex = 1;

	[SerializeField]
	private int m_kickContactIndex = 1;

	[SerializeField]
	private Sprite[] m_idleSprites;

	[SerializeField]
	private Sprite[] m_walkingSprites;

	[SerializeField]
	private Sprite[] m_punchingSprites;

	[SerializeField]
	private Sprite[] m_kickingSprites;

	[SerializeField]
	private Sprite[] m_damagedSprites;

	[SerializeField]
	private Sprite[] m_dyingSprites;

	[SerializeField]
	private Sprite[] m_blockingSprites;

	[SerializeField]
	private Sprite[] m_specialSprites;

	[SerializeField]
	private Sprite[] m_deadSprites;

	[SerializeField]
	private AudioClip[] m_hitAudio;

	[SerializeField]
	private AudioClip[] m_lightAttackAudio;

	[SerializeField]
	private AudioClip[] m_heavyAttacksAudio;

	[SerializeField]
	private AudioClip[] m_introAudio;

	[SerializeField]
	private AudioClip[] m_victoryAudio;

	[SerializeField]
	private AudioClip[] m_deathAudio;

	[SerializeField]
	private AudioClip[] m_specialAudio;

	[SerializeField]
	private AudioClip m_blockingHitAudio;

	private CharacterActionState m_characterState;

	/// <summary>
	/// Built in Start with an entry for every state; each array needs at least one sprite because
	/// frame 0 is read directly on every state start.
	/// </summary>
	private Dictionary<CharacterActionState, Sprite[]> m_spriteAnimations;

	/// <summary>
	/// Only five states have sounds, so PlayAudio checks for a key before reading.
	/// </summary>
	private Dictionary<CharacterActionState, AudioClip[]> m_audioClips;

	private CharacterFighting m_characterFighting;

	private AudioSource m_audioSource;

	private Rigidbody2D m_body;

	private SpriteRenderer m_spriteRenderer;

	/// <summary>
	/// Appended to input axis and button names so each fighter reads its own controller;
	/// SetControllerPrefix(2) gives "_P2".
	/// </summary>
	private string m_controllerPrefix = "_P1";

	/// <summary>
	/// Seconds per animation frame, set in Start: 12 frames per second gives about 0.083.
	/// </summary>
	private float m_timeOnAFrame;

	private float m_animationTimer;

	private int m_animationIndex;

	/// <summary>
	/// PlayAudio fails while another clip is playing, so the dying state retries each update until
	/// its sound starts, then stops trying.
	/// </summary>
	private bool m_deathAudioPlayed;

	/// <summary>
	/// Until this is set, the character ignores input but still animates.
	/// </summary>
	private CombatGameManager m_manager;

	private void Start()
	{
		m_characterFighting = GetComponent<CharacterFighting>();
		m_audioSource = GetComponent<AudioSource>();
		m_body = GetComponent<Rigidbody2D>();
		m_spriteRenderer = GetComponent<SpriteRenderer>();
		m_timeOnAFrame = 1f / m_animationFramesPerSecond;
		m_spriteAnimations = new Dictionary<CharacterActionState, Sprite[]>
		{
			{
				CharacterActionState.IDLE,
				m_idleSprites
			},
			{
				CharacterActionState.WALKING,
				m_walkingSprites
			},
			{
				CharacterActionState.PUNCHING,
				m_punchingSprites
			},
			{
				CharacterActionState.KICKING,
				m_kickingSprites
			},
			{
				CharacterActionState.DYING,
				m_dyingSprites
			},
			{
				CharacterActionState.SPECIAL,
				m_specialSprites
			},
			{
				CharacterActionState.DAMAGED,
				m_damagedSprites
			},
			{
				CharacterActionState.BLOCKING,
				m_blockingSprites
			},
			{
				CharacterActionState.DEAD,
				m_deadSprites
			}
		};
		m_audioClips = new Dictionary<CharacterActionState, AudioClip[]>
		{
			{
				CharacterActionState.DAMAGED,
				m_hitAudio
			},
			{
				CharacterActionState.DYING,
				m_deathAudio
			},
			{
				CharacterActionState.KICKING,
				m_heavyAttacksAudio
			},
			{
				CharacterActionState.PUNCHING,
				m_lightAttackAudio
			},
			{
				CharacterActionState.SPECIAL,
				m_specialAudio
			}
		};
	}

	private void Update()
	{
		// Captured before input handling so that a transition made by UpdateCharacter in this
		// update can be detected below.
		CharacterActionState previousState = m_characterState;
		if (m_manager != null && m_manager.CanCharactersMove())
		{
			UpdateCharacter();
		}
		if (previousState == m_characterState)
		{
			UpdateAnimation();
			return;
		}
		// On a state change the animation restarts at frame 0 without advancing in this update,
		// and the new state's sound is tried.
		m_animationTimer = 0f;
		m_animationIndex = 0;
		PlayAudio();
	}

	public void SetGameManager(CombatGameManager manager)
	{
		m_manager = manager;
	}

	public AudioSource GetAudioSource()
	{
		return m_audioSource;
	}

	public AudioClip GetIntroAudio()
	{
		// The integer overload of Random.Range excludes its upper bound, so any index from 0 to
		// Length - 1 can be picked.
		return m_introAudio[Random.Range(0, m_introAudio.Length)];
	}

	public bool IsCharacterDying()
	{
		return m_characterState == CharacterActionState.DYING;
	}

	public bool IsCharacterDead()
	{
		return m_characterState == CharacterActionState.DEAD;
	}

	public bool IsCharacterBlocking()
	{
		return m_characterState == CharacterActionState.BLOCKING;
	}

	public void SetControllerPrefix(int playerNumber)
	{
		m_controllerPrefix = "_P" + playerNumber;
	}

	public void SetDamageTaken(float xKnockBack)
	{
		// A blocking character keeps its state and gets no knockback; it only plays the block
		// sound, at a random pitch from 0.5 to 2, if nothing else is playing.
		if (m_characterState != CharacterActionState.BLOCKING)
		{
			m_characterState = CharacterActionState.DAMAGED;
			m_spriteRenderer.sprite = m_spriteAnimations[m_characterState][0];
			m_animationIndex = 0;
			// Knockback is scaled by this frame's delta time: at 60 frames per second a knockback
			// of 21 becomes a velocity of 0.35.
			m_body.velocity = new Vector2(xKnockBack * Time.deltaTime, 0f);
			PlayAudio();
		}
		else if (!m_audioSource.isPlaying)
		{
			m_audioSource.clip = m_blockingHitAudio;
			m_audioSource.pitch = Random.Range(0.5f, 2f);
			m_audioSource.Play();
		}
	}

	public void PlayVictoryAudio()
	{
		m_audioSource.clip = m_victoryAudio[Random.Range(0, m_victoryAudio.Length)];
		m_audioSource.pitch = 1f;
		m_audioSource.Play();
	}

	public void SetDying()
	{
		m_characterState = CharacterActionState.DYING;
		m_spriteRenderer.sprite = m_spriteAnimations[m_characterState][0];
		m_animationIndex = 0;
		// Freezing position and rotation keeps leftover knockback or walking velocity from moving
		// the body during the death animation.
		m_body.constraints = RigidbodyConstraints2D.FreezeAll;
	}

	public bool IsPunching()
	{
		return m_characterState == CharacterActionState.PUNCHING;
	}

	public bool IsKicking()
	{
		return m_characterState == CharacterActionState.KICKING;
	}

	public bool IsSpecial()
	{
		return m_characterState == CharacterActionState.SPECIAL;
	}

	/// <summary>
	/// Punch and kick connect on a configurable frame, and the special connects on its last frame.
	/// A frame lasts several updates, so this stays true across them, which is why
	/// CharacterFighting keeps a hit flag.
	/// </summary>
	public bool IsOnAttackingFrame()
	{
		if (m_characterState == CharacterActionState.PUNCHING && m_animationIndex == m_punchContactIndex)
		{
			return true;
		}
		if (m_characterState == CharacterActionState.KICKING && m_animationIndex == m_kickContactIndex)
		{
			return true;
		}
		if (m_characterState == CharacterActionState.SPECIAL && m_animationIndex == m_specialSprites.Length - 1)
		{
			return true;
		}
		return false;
	}

	private void UpdateCharacter()
	{
		// Only idle, blocking, walking and dying react here; attacks, damage and death run on
		// until UpdateAnimation ends them.
		switch (m_characterState)
		{
		case CharacterActionState.IDLE:
			CompleteIdleActions();
			break;
		case CharacterActionState.BLOCKING:
			if (!IsHoldingBlockKey())
			{
				m_characterState = CharacterActionState.IDLE;
			}
			break;
		case CharacterActionState.WALKING:
			UpdateWalkingAction();
			break;
		case CharacterActionState.DYING:
			if (!m_deathAudioPlayed)
			{
				m_deathAudioPlayed = PlayAudio();
			}
			break;
		case CharacterActionState.DAMAGED:
		case CharacterActionState.PUNCHING:
		case CharacterActionState.KICKING:
		case CharacterActionState.SPECIAL:
		case CharacterActionState.DEAD:
			break;
		}
	}

	private void CompleteIdleActions()
	{
		// Idle stops any sliding every update. Inputs are checked in the order block, punch, kick,
		// special, walk, so of several pressed together the first wins.
		m_body.velocity = Vector2.zero;
		if (IsHoldingBlockKey())
		{
			StartBlocking();
		}
		else if (IsAttemptingPunch())
		{
			StartPunch();
		}
		else if (IsAttemptingKick())
		{
			StartKick();
		}
		else if (IsAttemptingSpecial())
		{
			StartSpecial();
		}
		else if (IsAttemptingWalk())
		{
			// Velocity is stick deflection times walking speed: full deflection at speed 0.5 gives
			// 0.5.
			m_body.velocity = new Vector3(Input.GetAxis("LeftJoystickX" + m_controllerPrefix) * m_walkingSpeed, 0f);
			m_characterState = CharacterActionState.WALKING;
		}
	}

	/// <summary>
	/// Walking cannot go straight into blocking. Releasing the stick returns to idle, and the body
	/// keeps its last velocity until the idle step zeroes it on the next update.
	/// </summary>
	private void UpdateWalkingAction()
	{
		if (IsAttemptingPunch())
		{
			StartPunch();
		}
		else if (IsAttemptingKick())
		{
			StartKick();
		}
		else if (IsAttemptingSpecial())
		{
			StartSpecial();
		}
		else if (IsAttemptingWalk())
		{
			m_characterState = CharacterActionState.WALKING;
			m_body.velocity = new Vector3(Input.GetAxis("LeftJoystickX" + m_controllerPrefix) * m_walkingSpeed, 0f);
		}
		else
		{
			m_characterState = CharacterActionState.IDLE;
		}
	}

	private void UpdateAnimation()
	{
		m_animationTimer += Time.deltaTime;
		// At most one frame advances per update, even after a long frame, and the leftover time is
		// dropped.
		if (m_animationTimer >= m_timeOnAFrame)
		{
			m_animationTimer = 0f;
			// After the last frame the index wraps to 0; non-looping states then switch state, and
			// the sprite shown is frame 0 of the new state.
			if (m_spriteAnimations[m_characterState].Length > m_animationIndex + 1)
			{
				m_animationIndex++;
			}
			else
			{
				m_animationIndex = 0;
				if (!IsLoopingAnimation())
				{
					// This change is made inside UpdateAnimation, so the next Update sees no state
					// change and does not play a sound for the new state.
					m_characterState = m_characterState == CharacterActionState.DYING ? CharacterActionState.DEAD : CharacterActionState.IDLE;
				}
			}
			m_spriteRenderer.sprite = m_spriteAnimations[m_characterState][m_animationIndex];
		}
	}

	private bool IsLoopingAnimation()
	{
		return m_characterState == CharacterActionState.BLOCKING || m_characterState == CharacterActionState.IDLE || m_characterState == CharacterActionState.WALKING || m_characterState == CharacterActionState.DEAD;
	}

	private bool PlayAudio()
	{
		// Picks a random clip for the current state at a pitch from 0.8 to 1.2, and never
		// interrupts a clip already playing; the result tells the dying state whether its sound
		// started.
		if (m_audioClips.ContainsKey(m_characterState) && m_audioClips[m_characterState].Length > 0 && !m_audioSource.isPlaying)
		{
			m_audioSource.clip = m_audioClips[m_characterState][Random.Range(0, m_audioClips[m_characterState].Length)];
			m_audioSource.pitch = Random.Range(0.8f, 1.2f);
			m_audioSource.Play();
			return true;
		}
		return false;
	}

	private void StartPunch()
	{
		m_body.velocity = Vector2.zero;
		m_characterState = CharacterActionState.PUNCHING;
		m_spriteRenderer.sprite = m_spriteAnimations[CharacterActionState.PUNCHING][0];
	}

	private void StartKick()
	{
		m_body.velocity = Vector2.zero;
		m_characterState = CharacterActionState.KICKING;
		m_spriteRenderer.sprite = m_spriteAnimations[CharacterActionState.KICKING][0];
	}

	private void StartSpecial()
	{
		m_body.velocity = Vector2.zero;
		// The charge is spent when the move begins, not when it lands.
		m_characterFighting.ConsumeSpecial();
		m_characterState = CharacterActionState.SPECIAL;
		m_spriteRenderer.sprite = m_spriteAnimations[CharacterActionState.SPECIAL][0];
	}

	private void StartBlocking()
	{
		m_body.velocity = Vector2.zero;
		m_characterState = CharacterActionState.BLOCKING;
		m_spriteRenderer.sprite = m_spriteAnimations[CharacterActionState.BLOCKING][0];
	}

	private bool IsHoldingBlockKey()
	{
		return Input.GetButton("RightBumper" + m_controllerPrefix);
	}

	private bool IsAttemptingPunch()
	{
		// GetButtonDown is true only on the frame of the press, so holding a button does not
		// repeat attacks; blocking uses GetButton so it lasts as long as the button is held.
		return Input.GetButtonDown("X" + m_controllerPrefix);
	}

	private bool IsAttemptingKick()
	{
		return Input.GetButtonDown("B" + m_controllerPrefix);
	}

	private bool IsAttemptingSpecial()
	{
		// A special press counts only with a full charge; otherwise the checks fall through to
		// walking.
		return Input.GetButtonDown("Y" + m_controllerPrefix) && m_characterFighting.IsSpecialReady();
	}

	private bool IsAttemptingWalk()
	{
		return Input.GetAxis("LeftJoystickX" + m_controllerPrefix) != 0f;
	}
}
