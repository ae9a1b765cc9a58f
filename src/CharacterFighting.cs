/*
 * Tracks one fighter's health and special-ability charge, and applies this fighter's hits to the
 * opponent. Each frame, Update adds elapsed seconds to the special charge. While the sibling
 * CharacterMovement reports an attacking frame, it runs one hit check, and the hit flag clears
 * once the attack leaves that frame, so each punch, kick or special lands at most once. A hit
 * calls TakeDamage on the other fighter, which scales the damage for blocking, redraws its health
 * bar, and tells its CharacterMovement to die or to take the hit. The health bar and special image
 * come in through the setter methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterFighting : MonoBehaviour
{
	[SerializeField]
	private float m_punchAttackPower = 7.0f;

	[SerializeField]
	private float m_punchRange = 7f;

	[SerializeField]
	private float m_kickAttackPower = 10.0f;

	[SerializeField]
	private float m_specialRange = 7f;

	[SerializeField]
	private float m_specialAttackPower = 10f;

	[SerializeField]
	private float m_kickRange = 10f;

	[SerializeField]
	private float m_blockModifier = 0.5f;

	[SerializeField]
	private float m_startHealth = 100f;

	[Tooltip("The value at which the charge must reach before a special is useable! (Increments over time and damage recieved)")]
	[SerializeField]
	private float m_maxSpecialChargeValue = 100f;

	[SerializeField]
	private Sprite m_specialSpriteCharged;

	[SerializeField]
	private Sprite m_specialSpriteGeneric;

	[SerializeField]
	public Sprite m_portraitSprite;

	private CharacterFighting m_otherPlayer;

	private CharacterMovement m_movement;

	/// <summary>
	/// Grows by one per second of play in Update, so with the default maximum of 100 the special
	/// takes about 100 seconds to charge from zero.
	/// </summary>
	private float m_specialAbilityCharge;

	private float m_health;

	private Image m_healthBar;

	private Image m_specialImage;

	private Sprite m_yellowHealthBar;

	private Sprite m_redHealthBar;

	/// <summary>
	/// Set once the current attack frame has dealt damage; cleared on the first update where the
	/// movement is no longer on an attacking frame.
	/// </summary>
	private bool m_hitInCurrentAttack;

	private void Start()
	{
		// Needs a CombatGameManager in the scene; the opponent is looked up once here and kept for
		// this object's life.
		CombatGameManager combatGameManager = Object.FindObjectOfType<CombatGameManager>();
		m_otherPlayer = combatGameManager.GetOtherPlayer(this);
		m_movement = GetComponent<CharacterMovement>();
		m_health = m_startHealth;
	}

	private void Update()
	{
		// Charging and the icon refresh both stop once the charge reaches the maximum; the last
		// step can overshoot it by one frame's delta time.
		if (m_specialAbilityCharge < m_maxSpecialChargeValue)
		{
			m_specialAbilityCharge += Time.deltaTime;
			UpdateUI();
		}
		if (m_movement.IsOnAttackingFrame())
		{
			if (!m_hitInCurrentAttack)
			{
				AttackingCheck();
			}
		}
		else
		{
			m_hitInCurrentAttack = false;
		}
	}

	public void SetHealthBar(Image healthBar, Sprite yellowHealthBar, Sprite redHealthBar)
	{
		m_healthBar = healthBar;
		m_yellowHealthBar = yellowHealthBar;
		m_redHealthBar = redHealthBar;
	}

	public void SetSpecialImage(Image specialImage)
	{
		if (specialImage != null)
		{
			m_specialImage = specialImage;
			m_specialImage.sprite = m_specialSpriteGeneric;
		}
	}

	public void TakeDamage(float damageTaken, float xKnockBackValue)
	{
		// With the default modifier of 0.5, a blocked 10-power kick removes 5 health.
		float damageModifier = m_movement.IsCharacterBlocking() ? m_blockModifier : 1f;
		if (!m_movement.IsCharacterDying() && !m_movement.IsCharacterDead())
		{
			m_health -= damageTaken * damageModifier;
			if (m_healthBar != null)
			{
				float fillAmount = m_healthBar.fillAmount;
				// Fill is remaining health as a fraction of starting health, clamped to 0..1;
				// starting at 100 and taking a 7-power punch gives 0.93.
				m_healthBar.fillAmount = Mathf.Clamp01(m_health / m_startHealth);
				// The sprite changes only when this hit crosses a threshold: below 0.25 turns it
				// red, below 0.6 turns it yellow. A hit from 0.7 to 0.2 crosses both, and the red
				// branch is checked first.
				if (m_healthBar.fillAmount < 0.25f && fillAmount >= 0.25f)
				{
					m_healthBar.sprite = m_redHealthBar;
				}
				else if (m_healthBar.fillAmount < 0.6f && fillAmount >= 0.6f)
				{
					m_healthBar.sprite = m_yellowHealthBar;
				}
			}
			// Health at or below zero starts the dying state; otherwise the knockback goes to the
			// movement, which ignores it while blocking.
			if (m_health <= 0f)
			{
				m_movement.SetDying();
			}
			else
			{
				m_movement.SetDamageTaken(xKnockBackValue);
			}
		}
	}

	public bool IsSpecialReady()
	{
		return m_specialAbilityCharge >= m_maxSpecialChargeValue;
	}

	/// <summary>
	/// Called by CharacterMovement when a special starts, so the charge refills from zero.
	/// </summary>
	public void ConsumeSpecial()
	{
		m_specialAbilityCharge = 0f;
		m_specialImage.sprite = m_specialSpriteGeneric;
	}

	private void AttackingCheck()
	{
		if (m_movement.IsPunching() && OtherPlayerInRange(m_punchRange))
		{
			m_hitInCurrentAttack = true;
			// Knockback is the signed x distance to the target times the attack power, so it
			// points away from the attacker and grows with distance: a target 3 units to the right
			// hit by a 7-power punch gets 21.
			m_otherPlayer.TakeDamage(m_punchAttackPower, (m_otherPlayer.transform.position.x - transform.position.x) * m_punchAttackPower);
		}
		else if (m_movement.IsKicking() && OtherPlayerInRange(m_kickRange))
		{
			m_hitInCurrentAttack = true;
			m_otherPlayer.TakeDamage(m_kickAttackPower, (m_otherPlayer.transform.position.x - transform.position.x) * m_kickAttackPower);
		}
		else if (m_movement.IsSpecial() && OtherPlayerInRange(m_specialRange))
		{
			m_hitInCurrentAttack = true;
			m_otherPlayer.TakeDamage(m_specialAttackPower, (m_otherPlayer.transform.position.x - transform.position.x) * m_specialAttackPower);
		}
	}

	private bool OtherPlayerInRange(float attackRange)
	{
		Vector3 position = transform.position;
		Vector3 otherPosition = m_otherPlayer.transform.position;
		// Only x is compared, on either side within attackRange inclusive; a target at exactly the
		// same x counts as out of range.
		return (otherPosition.x < position.x && otherPosition.x >= position.x - attackRange) || (otherPosition.x > position.x && otherPosition.x <= position.x + attackRange);
	}

	private void UpdateUI()
	{
		if (m_specialImage != null)
		{
			// Alpha follows the charge fraction, so the icon fades in as the special charges: 50
			// of 100 gives alpha 0.5, and full alpha swaps in the charged sprite.
			m_specialImage.color = new Color(1f, 1f, 1f, Mathf.Clamp01(m_specialAbilityCharge / m_maxSpecialChargeValue));
			if (m_specialImage.color.a >= 1f)
			{
				m_specialImage.sprite = m_specialSpriteCharged;
			}
		}
	}
}
