using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
	/// <summary>
	/// slogen
	/// </summary>
	public class Slogen : MonoBehaviour
	{
		[SerializeField]
		private float m_StayTime;
		[SerializeField]
		private Image[] m_Slogens;

		/// <summary>
		/// Counts down from m_StayTime to zero or below.
		/// </summary>
		float mStatyTimeValue;
		private void Awake()
		{
			mStatyTimeValue = m_StayTime;
		}

		private void Update()
		{
			mStatyTimeValue -= UnityEngine.Time.deltaTime;
			int SlogensLength = m_Slogens.Length;
			for (var i = 0; i < SlogensLength; i++)
			{
				var oriColor = m_Slogens[i].color;
				// The lerp factor is the share of the stay time gone, so the slogans fade in to white.
				m_Slogens[i].color = Color.Lerp(oriColor, Color.white, 1 - (mStatyTimeValue / m_StayTime));
			}

			if (mStatyTimeValue <= 0)
			{
				for (var i = 0; i < SlogensLength; i++)
				{
					m_Slogens[i].color = Color.white;
				}

				// Once the timer runs out, scene 1 is loaded once: Update stops here, and
				// OnSceneLoaded destroys this object.
				UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
				UnityEngine.SceneManagement.SceneManager.LoadScene(1, UnityEngine.SceneManagement.LoadSceneMode.Additive);
				enabled = false;
			}
		}

		private void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
		{
			UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
			// Destroys the slogan before scene 0 is unloaded, so nothing in it is touched while
			// the unload runs.
			DestroyImmediate(gameObject);
			// 卸载不必要的资源
			UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(0);
		}
	}
}
