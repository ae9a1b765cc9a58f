/*
 * Runs a two-player character picker over four slots numbered 1 to 4, where slots 1 and 2 share a
 * row and 3 and 4 share the other. Each frame both controllers are polled, the slot images are
 * redrawn, and the combat scene loads once both players have confirmed. A player moves with the
 * left stick, at most one step per 0.2 seconds, wrapping within a row or column. A confirms the
 * pick, storing a character string under PlayerPrefs key "Player1" or "Player2", and B takes it
 * back. Both players may stand on and confirm the same slot, which then shows a combined sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CharacterSelectionManager : MonoBehaviour
{
	[SerializeField]
	private Image m_slotOne;

	[SerializeField]
	private Image m_slotTwo;

	[SerializeField]
	private Image m_slotThree;

	[SerializeField]
	private Image m_slotFour;

	[SerializeField]
	private Sprite m_playerOneOver;

	[SerializeField]
	private Sprite m_playerTwoOver;

	[SerializeField]
	private Sprite m_playerOneSelected;

	[SerializeField]
	private Sprite m_playerTwoSelected;

	[SerializeField]
	private Sprite m_playerOneOverTwoSelected;

	[SerializeField]
	private Sprite m_playerOneOverTwoOver;

	[SerializeField]
	private Sprite m_playerTwoOverOneSelected;

	[SerializeField]
	private Sprite m_playerOneSelectedTwoSelected;

	/// <summary>
	/// Slots are 1-based; the players start on slots 1 and 2.
	/// </summary>
	private int m_playerOneSlot = 1;

	private int m_playerTwoSlot = 2;

	/// <summary>
	/// Seconds left before the next stick move is accepted; it only counts down on updates where no
	/// button or move branch runs first.
	/// </summary>
	private float m_playerOneReselectionTime;

	private float m_playerTwoReselectionTime;

	private bool m_playerOneConfirmed;

	private bool m_playerTwoConfirmed;

	private void Update()
	{
		UpdatePlayerController(1);
		UpdatePlayerController(2);
		UpdateUI();
		if (m_playerOneConfirmed && m_playerTwoConfirmed)
		{
			// Checked after input and redraw, so a confirmation made in this update starts the
			// load at once.
			SceneManager.LoadScene("CombatScene");
		}
	}

	private void UpdatePlayerController(int player)
	{
		string controllerPrefix = "_P" + player;
		// A confirmed player is locked: only B is read, and it clears the flag without removing
		// the stored PlayerPrefs value.
		if ((player == 1) ? m_playerOneConfirmed : m_playerTwoConfirmed)
		{
			if (!Input.GetButtonDown("B" + controllerPrefix))
			{
				return;
			}
			if (player == 1)
			{
				m_playerOneConfirmed = false;
			}
			else
			{
				m_playerTwoConfirmed = false;
			}
		}
		else if (Input.GetButtonDown("A" + controllerPrefix))
		{
			if (player == 1)
			{
				m_playerOneConfirmed = true;
				SetCharacterSelected(player);
			}
			else
			{
				m_playerTwoConfirmed = true;
				SetCharacterSelected(player);
			}
		}
		else if ((player == 1 && m_playerOneReselectionTime <= 0f) || (player == 2 && m_playerTwoReselectionTime <= 0f))
		{
			if (VerticalMovementUsed(controllerPrefix))
			{
				SetPlayerReselectionTime(player);
				CompleteVerticalMovement(player);
			}
			else if (HorizontalMovementUsed(controllerPrefix))
			{
				SetPlayerReselectionTime(player);
				CompleteHorizontalMovement(player);
			}
		}
		else if (player == 1)
		{
			m_playerOneReselectionTime -= Time.deltaTime;
		}
		else
		{
			m_playerTwoReselectionTime -= Time.deltaTime;
		}
	}

	private bool VerticalMovementUsed(string controllerPrefix)
	{
		return Input.GetAxis("LeftJoystickY" + controllerPrefix) != 0f;
	}

	private bool HorizontalMovementUsed(string controllerPrefix)
	{
		return Input.GetAxis("LeftJoystickX" + controllerPrefix) != 0f;
	}

	private void SetPlayerReselectionTime(int player)
	{
		if (player == 1)
		{
			m_playerOneReselectionTime = 0.2f;
		}
		else
		{
			m_playerTwoReselectionTime = 0.2f;
		}
	}

	private void UpdateUI()
	{
		// Slots no player is on are hidden; an occupied slot gets a sprite for who is on it and
		// whether they confirmed.
		for (int i = 0; i < 4; i++)
		{
			Image imageSlot = GetImageSlot(i);
			bool occupied = i + 1 == m_playerOneSlot || i + 1 == m_playerTwoSlot;
			imageSlot.enabled = occupied;
			if (occupied)
			{
				imageSlot.sprite = GetImageSpriteToApply(i + 1);
			}
		}
	}

	private void CompleteVerticalMovement(int player)
	{
		if (player == 1)
		{
			// Vertical moves jump two slots and wrap within the column: 1 goes to 3, 3 back to 1,
			// 2 to 4, and 4 to 2.
			if (m_playerOneSlot + 2 > 4)
			{
				m_playerOneSlot -= 2;
			}
			else
			{
				m_playerOneSlot += 2;
			}
		}
		else if (m_playerTwoSlot + 2 > 4)
		{
			m_playerTwoSlot -= 2;
		}
		else
		{
			m_playerTwoSlot += 2;
		}
	}

	private void CompleteHorizontalMovement(int player)
	{
		if (player == 1)
		{
			// Odd slots step right and even slots step left: 1 becomes 2, 2 becomes 1, 3 becomes
			// 4, and 4 becomes 3.
			if ((m_playerOneSlot + 1) % 2 == 0)
			{
				m_playerOneSlot++;
			}
			else
			{
				m_playerOneSlot--;
			}
		}
		else if ((m_playerTwoSlot + 1) % 2 == 0)
		{
			m_playerTwoSlot++;
		}
		else
		{
			m_playerTwoSlot--;
		}
	}

	private Image GetImageSlot(int index)
	{
		switch (index)
		{
		case 0:
			return m_slotOne;
		case 1:
			return m_slotTwo;
		case 2:
			return m_slotThree;
		case 3:
			return m_slotFour;
		// UpdateUI only passes 0 to 3.
		default:
			return m_slotOne;
		}
	}

	private Sprite GetImageSpriteToApply(int slot)
	{
		// A shared slot picks one of four combined sprites from the two confirm flags.
		if (slot == m_playerOneSlot && slot == m_playerTwoSlot)
		{
			if (m_playerOneConfirmed && m_playerTwoConfirmed)
			{
				return m_playerOneSelectedTwoSelected;
			}
			if (m_playerOneConfirmed)
			{
				return m_playerTwoOverOneSelected;
			}
			if (m_playerTwoConfirmed)
			{
				return m_playerOneOverTwoSelected;
			}
			return m_playerOneOverTwoOver;
		}
		if (slot == m_playerOneSlot)
		{
			if (!m_playerOneConfirmed)
			{
				return m_playerOneOver;
			}
			return m_playerOneSelected;
		}
		// Reached only for player two's slot, since UpdateUI calls this only for
		// occupied slots.
		if (!m_playerTwoConfirmed)
		{
			return m_playerTwoOver;
		}
		return m_playerTwoSelected;
	}

	private void SetCharacterSelected(int player)
	{
		// Slots 2, 3 and 4 map to the dad, daughter and dog constants; slot 1 and any other value
		// map to the gran constant.
		int slot = player == 1 ? m_playerOneSlot : m_playerTwoSlot;
		string character = string.Empty;
		switch (slot)
		{
		case 2:
			character = Constants.k_dadSelectionString;
			break;
		case 3:
			character = Constants.k_daughterSelectionString;
			break;
		case 4:
			character = Constants.k_dogSelectionString;
			break;
		case 1:
		default:
			character = Constants.k_granSelectionString;
			break;
		}
		// The key is "Player" plus the player number, so player two writes "Player2".
		PlayerPrefs.SetString("Player" + player, character);
	}
}
