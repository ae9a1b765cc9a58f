/*
 * Spawns the two fighters each player picked, wires them to their on-screen UI and to this
 * manager, then runs the match as a per-frame state machine. Start reads each player's saved
 * choice from PlayerPrefs, instantiates the matching prefab at that player's start transform, and
 * links its health bar, special image and portrait. Update plays the intro lines, waits for either
 * character to die, plays the winner's victory audio with the banner, then returns to character
 * select five seconds after the audio stops. While the match runs, characters call
 * CanCharactersMove and GetOtherPlayer. Update relies on the character references that Start sets.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CombatGameManager : MonoBehaviour
{
    /// <summary>
    /// States only move forward, INTRO to FIGHTING to VICTORY to WAITING, and the scene reload ends
    /// the cycle.
    /// </summary>
    private enum CombatGameState
    {
        INTRO,
        FIGHTING,
        VICTORY,
        WAITING
    };

    /// <summary>
    /// These paths go to Resources.Load, so each prefab must be found under a Resources folder by
    /// exactly this name.
    /// </summary>
    private const string k_granPrefabPath = "GrannyCharacter";
    private const string k_dadPrefabPath = "DaddyCharacter";
    private const string k_dogPrefabPath = "DogCharacter";
    private const string k_girlPrefabPath = "GirlCharacter";

    [SerializeField] private Transform m_playerOneStartPos;
    [SerializeField] private Transform m_playerTwoStartPos;

    [SerializeField] private Image m_playerOneHealthBar;
    [SerializeField] private Image m_playerTwoHealthBar;
    [SerializeField] private Image m_playerOneSpecialImage;
    [SerializeField] private Image m_playerTwoSpecialImage;
    [SerializeField] private Image m_playerOnePortraitSprite;
    [SerializeField] private Image m_playerTwoPortraitSprite;
    /// <summary>
    /// Elements 0 and 1 are passed to SetHealthBar, so each array needs at least two sprites or
    /// Start throws an IndexOutOfRangeException.
    /// </summary>
    [SerializeField] private Sprite[] m_playerOneHealthBarSprites;
    [SerializeField] private Sprite[] m_playerTwoHealthBarSprites;
    /// <summary>
    /// Only player two has a victory sprite; when player one wins, the banner keeps the sprite it
    /// was given in the scene.
    /// </summary>
    [SerializeField] private Sprite m_playerTwoVictorySprite;

    [SerializeField] private Image m_victoryMessage;

    private CharacterMovement m_playerOneMovement = null;
    private CharacterMovement m_playerTwoMovement = null;
    private CharacterFighting m_playerOneFighting = null;
    private CharacterFighting m_playerTwoFighting = null;

    private CombatGameState m_gameState = CombatGameState.INTRO;

    /// <summary>
    /// These flags make each clip start only once; without them, Update would restart the clip on
    /// every frame of its state.
    /// </summary>
    private bool m_playerOneAudioPlayed = false;
    private bool m_playerTwoAudioPlayed = false;
    private bool m_victoryAudioPlayed = false;

    /// <summary>
    /// Counts up only in WAITING and is never cleared, because reaching the limit reloads the
    /// scene.
    /// </summary>
    private float m_resetTime;

    // Use this for initialization
    void Start ()
    {
        // If the saved choice matches no character, this returns null and the calls after it
        // throw.
        m_playerOneMovement = GetPlayerCharacter(1, m_playerOneStartPos);
        m_playerOneMovement.SetControllerPrefix(1);
        m_playerOneMovement.SetGameManager(this);
        m_playerOneFighting = m_playerOneMovement.GetComponent<CharacterFighting>();
        m_playerOneFighting.SetHealthBar(m_playerOneHealthBar, m_playerOneHealthBarSprites[0], m_playerOneHealthBarSprites[1]);
        m_playerOneFighting.SetSpecialImage(m_playerOneSpecialImage);
        m_playerOnePortraitSprite.sprite = m_playerOneFighting.m_portraitSprite;

        m_playerTwoMovement = GetPlayerCharacter(2, m_playerTwoStartPos);
        m_playerTwoMovement.SetControllerPrefix(2);
        m_playerTwoMovement.SetGameManager(this);
        m_playerTwoFighting = m_playerTwoMovement.GetComponent<CharacterFighting>();
        m_playerTwoFighting.SetHealthBar(m_playerTwoHealthBar, m_playerTwoHealthBarSprites[0], m_playerTwoHealthBarSprites[1]);
        m_playerTwoFighting.SetSpecialImage(m_playerTwoSpecialImage);
        // Mirrors player two's sprite so the fighters face each other.
        m_playerTwoMovement.GetComponent<SpriteRenderer>().flipX = true;
        m_playerTwoPortraitSprite.sprite = m_playerTwoFighting.m_portraitSprite;
        
        // The banner stays hidden until the VICTORY state shows it.
        m_victoryMessage.enabled = false;
    }
	
	// Update is called once per frame
	void Update ()
    {
		switch(m_gameState)
        {
            // Plays player one's intro line, then player two's, and starts the combat
            // once both have finished
            case CombatGameState.INTRO:
            {
                if (!m_playerOneAudioPlayed)
                {
                    AudioSource audio = m_playerOneMovement.GetAudioSource();
                    audio.clip = m_playerOneMovement.GetIntroAudio();
                    audio.Play();

                    m_playerOneAudioPlayed = true;
                }
                else
                {
                    if (!m_playerOneMovement.GetAudioSource().isPlaying)
                    {
                        if (!m_playerTwoAudioPlayed)
                        {
                            AudioSource audio = m_playerTwoMovement.GetAudioSource();
                            audio.clip = m_playerTwoMovement.GetIntroAudio();
                            audio.Play();

                            m_playerTwoAudioPlayed = true;
                        }
                        else
                        {
                            if (!m_playerTwoMovement.GetAudioSource().isPlaying)
                            {
                                m_gameState = CombatGameState.FIGHTING;
                            }
                        }
                    }
                }
                
            }
            break;
            case CombatGameState.FIGHTING:
            {
                // If both characters die on the same frame, the match still moves to VICTORY, and
                // the check below credits player two.
                if(m_playerOneMovement.IsCharacterDead() || m_playerTwoMovement.IsCharacterDead())
                {
                    m_gameState = CombatGameState.VICTORY;
                }
            }
            break;
            case CombatGameState.VICTORY:
            {
                if (!m_victoryAudioPlayed)
                {
                    m_victoryMessage.enabled = true;
                    // Player one's death is checked first, so a double knockout counts as a player
                    // two win.
                    if (m_playerOneMovement.IsCharacterDead())
                    {
                        m_playerTwoMovement.PlayVictoryAudio();
                        m_victoryMessage.sprite = m_playerTwoVictorySprite;
                    }
                    else
                    {
                        m_playerOneMovement.PlayVictoryAudio();
                    }

                    m_victoryAudioPlayed = true;
                }
                else
                {
                    // Both sources are checked, so this does not need to know which player won.
                    if (!m_playerOneMovement.GetAudioSource().isPlaying && !m_playerTwoMovement.GetAudioSource().isPlaying)
                    {
                        m_gameState = CombatGameState.WAITING;
                    }
                }
            }
            break;
            case CombatGameState.WAITING:
            {
                // Adds up frame times. At 60 fps, about 300 frames pass before the total reaches
                // 5.0.
                m_resetTime += Time.deltaTime;

                if(m_resetTime >= 5.0f)
                {
                    SceneManager.LoadScene("CharacterSelect");
                }
            }
            break;
        }
	}

    /// <summary>
    /// This function returns a bool to determine if the characters can move.
    /// </summary>
    /// <returns>Returns if the player can move</returns>
    public bool CanCharactersMove()
    {
        // Movement is allowed during FIGHTING and VICTORY, and blocked during the intro and the
        // final wait.
        return m_gameState != CombatGameState.INTRO && m_gameState != CombatGameState.WAITING;
    }

    /// <summary>
    /// This function queries the player character and return the character fighting script of the other player
    /// </summary>
    /// <param name="playerQuerying"></param>
    /// <returns></returns>
    public CharacterFighting GetOtherPlayer(CharacterFighting playerQuerying)
    {
        // Returns player one unless the caller is player one, so any other argument, including
        // null, gets player one.
        return m_playerOneFighting != playerQuerying ? m_playerOneFighting : m_playerTwoFighting;
    }

    /// <summary>
    /// Reads the PlayerPrefs key "Player1" or "Player2", which is empty if never set, and matches
    /// it against the Constants selection names. It instantiates the matching prefab as a child of
    /// startTransform and returns its CharacterMovement. An unknown or empty choice logs an error
    /// and returns null.
    /// </summary>
    private CharacterMovement GetPlayerCharacter(int playerNumber, Transform startTransform)
    {
        string playerCharacter = PlayerPrefs.GetString("Player" + playerNumber);
        switch (playerCharacter)
        {
            case Constants.k_granSelectionString:
                GameObject granClone = Instantiate(Resources.Load(k_granPrefabPath), startTransform) as GameObject;
                return granClone.GetComponent<CharacterMovement>();
            case Constants.k_dadSelectionString:
                GameObject dadClone = Instantiate(Resources.Load(k_dadPrefabPath), startTransform) as GameObject;
                return dadClone.GetComponent<CharacterMovement>();
            case Constants.k_daughterSelectionString:
                GameObject girlClone = Instantiate(Resources.Load(k_girlPrefabPath), startTransform) as GameObject;
                return girlClone.GetComponent<CharacterMovement>();
            case Constants.k_dogSelectionString:
                GameObject dogClone = Instantiate(Resources.Load(k_dogPrefabPath), startTransform) as GameObject;
                return dogClone.GetComponent<CharacterMovement>();
        }

        Debug.LogError(string.Format("Type of {0} does not have a object assigned to it", playerCharacter));

        return null;
    }
}
