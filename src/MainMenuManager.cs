/*
 * Pulses a start prompt in and out until either player presses A. The press hides the prompt and
 * plays a sound, and the next scene loads once that sound stops.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour 
{
	[SerializeField]
	string m_nextSceneName = "CharacterSelect";
	private AudioSource m_audioSource;
	private GameObject m_prompt;
	private bool m_fadingIn = true;
	private CanvasRenderer m_renderer;
	private Text m_text;
	private bool m_readyToStart = false;

	void Start () 
	{
		m_prompt = GameObject.Find ("Prompt");
		m_renderer = m_prompt.GetComponent<CanvasRenderer>();
		m_text = m_prompt.GetComponentInChildren<Text>();
		// Uses the first AudioSource found in the scene as the start sound.
		m_audioSource = FindObjectOfType<AudioSource> ();
		m_renderer.SetAlpha(0);
		m_text.color = new Color(m_text.color.r, m_text.color.g, m_text.color.b, m_renderer.GetAlpha());
	}

	void Update ()
	{
		if(!m_readyToStart)
		{
			UpdateFade ();
			if (Input.GetButtonDown("A_P1") || Input.GetButtonDown("A_P2"))
			{
				m_readyToStart = true;
				m_audioSource.Play ();
				m_prompt.SetActive (false);
			}
		}

		if (m_readyToStart && !m_audioSource.isPlaying) 
		{
			GoToNextScene ();
		}

	}

	void GoToNextScene()
	{
		SceneManager.LoadScene (m_nextSceneName);
	}

	void UpdateFade()
	{
		// At a quarter of frame time, one fade from 0 to 1 takes about four seconds.
		float deltaTime = Time.deltaTime * 0.25f;

		if (m_fadingIn)
		{
			m_renderer.SetAlpha(Mathf.Clamp01(m_renderer.GetAlpha() + deltaTime));
			// The fade reverses when alpha reaches 1, and the else branch turns it back at 0.
			m_fadingIn = m_renderer.GetAlpha() < 1.0f;
			
		}
		else
		{
			m_renderer.SetAlpha(Mathf.Clamp01(m_renderer.GetAlpha() - deltaTime));
			m_fadingIn = m_renderer.GetAlpha() <= 0.0f;
		}

		m_text.color = new Color(m_text.color.r, m_text.color.g, m_text.color.b, m_renderer.GetAlpha());
	}

}
