/*
 * Drives the lobby scene. The start button plays a fade-and-zoom coroutine that swaps the main
 * window for mission selection and then fades back in. Continue and the mission buttons play a
 * final fade that silences the audio and loads the Main scene. Coroutines are started by name, so
 * the strings must match the method names. Mission 1 starts a new campaign through PlayerService
 * before its fade, while missions 2 and 3 only fade.
 */
using PlayerData;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;

namespace SceneLobby
{
    public class LobbyController : MonoBehaviour
    {
        private Vector3 _startCameraPosition;
        /// <summary>
        /// Distance in world units that each moving object is aimed past its current position on
        /// every step of FadeIn.
        /// </summary>
        private int _objectsShift = 500;

        public AudioSource AudioSource;

        public Transform MainCamera;
        public Transform MainCameraZoomedPosition;

        public GameObject MainWindow;

        public GameObject MainWindowBackground;

        public GameObject MissionSelectWindow;

        public Button ContinueButton;
        public Button Mission1Button;
        public Button Mission2Button;
        public Button Mission3Button;
        public Button AltMission1Button;
        public Button AltMission2Button;
        public Button AltMission3Button;
        public Image FadeImage;
        public Image FadeFullImage;

        public Transform[] ObjectsGoesLeft;
        public Transform[] ObjectsGoesRight;

        /// <summary>
        /// Time for the lerp factor to reach 1; every fade computes the factor as elapsed seconds
        /// divided by this.
        /// </summary>
        private float LerpTimeSec = 20f;

        public void Start()
        {
            ContinueButton.gameObject.SetActive(PlayerService.IsCampaignStarted);
        }

        public void OnCLick_Start()
        {
            // Saved so FadeIn can put the camera back after its zoom.
            _startCameraPosition = MainCamera.position;
            StartCoroutine("FadeIn");
        }

        public void OnCLick_Continue()
        {
            if (PlayerService.IsCampaignStarted)
            {
                StartCoroutine("FadeInFinal");
            }
        }

        public IEnumerator FadeIn()
        {
            Color aimColour = Color.black;
            FadeImage.enabled = true;
            float timeStartedLerping = Time.time;
            float percentageComplete = (Time.time - timeStartedLerping) / LerpTimeSec;
            // Each step lerps from the current colour rather than a fixed start, so the fade eases
            // in quickly. At the latest, when the factor reaches 1 after LerpTimeSec, Color.Lerp
            // returns black exactly and the loop ends.
            while (FadeImage.color != aimColour)
            {
                percentageComplete = (Time.time - timeStartedLerping) / LerpTimeSec;
                FadeImage.color = Color.Lerp(FadeImage.color, aimColour, percentageComplete);
                // The second image joins only once the factor passes 0.95, that is after 19 of the
                // 20 seconds.
                if (percentageComplete > 0.95)
                {
                    FadeFullImage.enabled = true;
                    FadeFullImage.color = Color.Lerp(FadeFullImage.color, aimColour, percentageComplete);
                }
                MainCamera.position = Vector3.Lerp(MainCamera.position, MainCameraZoomedPosition.position, percentageComplete);

                foreach (Transform objectRight in ObjectsGoesRight)
                {
                    // The target is recomputed from the current position each step, so objects
                    // never settle. At a factor of 0.1 each step moves them 50 units, and the step
                    // grows with the factor.
                    Vector3 shifted = new Vector3(objectRight.position.x + _objectsShift, objectRight.position.y, objectRight.position.z);
                    objectRight.position = Vector3.Lerp(objectRight.position, shifted, percentageComplete);
                }
                foreach (Transform objectLeft in ObjectsGoesLeft)
                {
                    Vector3 shifted = new Vector3(objectLeft.position.x - _objectsShift, objectLeft.position.y, objectLeft.position.z);
                    objectLeft.position = Vector3.Lerp(objectLeft.position, shifted, percentageComplete);
                }
                yield return new WaitForFixedUpdate();
            }
            Debug.LogWarning("Hide Image");
            FadeFullImage.enabled = false;

            // Windows are swapped and the camera reset while FadeImage is still fully black,
            // before FadeOut starts.
            LoadCampaignSelectWindow();
            MainCamera.position = _startCameraPosition;
            StartCoroutine("FadeOut");
        }

        public IEnumerator FadeOut()
        {
            Color aimColour = new Color(0, 0, 0, 0);
            float timeStartedLerping = Time.time;
            float percentageComplete = (Time.time - timeStartedLerping) / LerpTimeSec;
            while (FadeImage.color != aimColour)
            {
                percentageComplete = (Time.time - timeStartedLerping) / LerpTimeSec;
                FadeImage.color = Color.Lerp(FadeImage.color, aimColour, percentageComplete);

                yield return new WaitForFixedUpdate();
            }
            Debug.LogWarning("Show window");
            FadeImage.enabled = false;
        }

        private void LoadCampaignSelectWindow()
        {
            // Until mission 1 is passed, only the first mission and its alternative stay visible.
            if (!Utils.GameDataManager.Mission1Passed)
            {
                Mission2Button.gameObject.SetActive(false);
                Mission3Button.gameObject.SetActive(false);
                AltMission2Button.gameObject.SetActive(false);
                AltMission3Button.gameObject.SetActive(false);
            }

            MissionSelectWindow.SetActive(true);
            MainWindow.SetActive(false);
            MainWindowBackground.SetActive(false);
        }

        public void OnCLick_SelectMission1()
        {
            PlayerService.StartCampaign(null);
            StartCoroutine("FadeInFinal");
        }

        public void OnCLick_SelectMission2()
        {
            StartCoroutine("FadeInFinal");
        }

        public void OnCLick_SelectMission3()
        {
            StartCoroutine("FadeInFinal");
        }

        public IEnumerator FadeInFinal()
        {
            Color aimColour = Color.black;
            FadeImage.enabled = true;
            float timeStartedLerping = Time.time;
            float percentageComplete = (Time.time - timeStartedLerping) / LerpTimeSec;
            while (FadeImage.color != aimColour)
            {
                percentageComplete = (Time.time - timeStartedLerping) / LerpTimeSec;
                FadeImage.color = Color.LerpUnclamped(FadeImage.color, aimColour, percentageComplete);
                // Volume is cut by the factor's share on each step, so it falls toward zero as the
                // factor grows; at 0.5 each step halves it.
                AudioSource.volume -= AudioSource.volume * percentageComplete;

                // Past 0.5 the loop stops yielding, so the remaining steps run in the same frame
                // until the colour equals black.
                if (!(percentageComplete > 0.5))
                    yield return new WaitForFixedUpdate();
            }

            SceneManager.LoadScene("Main");
        }
    }
}
