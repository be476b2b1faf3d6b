/*
 * Shows a timeline of upcoming waves, with one indicator per mission wave placed each frame by how
 * soon that wave spawns within a six-minute window.
 */
using System.Collections.Generic;
using GameData;
using UnityEngine;

namespace SceneMain {
    public class WaveViewController : MonoBehaviour {
        public RectTransform Container;
        public GameObject WaveIndicator;

        private readonly Dictionary<int, RectTransform> _indicators = new Dictionary<int, RectTransform>();
        /// <summary>
        /// Window length in seconds: 6 * 60 = 360.
        /// </summary>
        private int _totalWIdthSec = 6 * 60;
        private MissionModel _currentMission;

        /// <summary>
        /// Must run before any indicator appears, because Update does nothing while no mission is
        /// set. A second call throws on keys already added.
        /// </summary>
        public void Init(MissionModel currentMission) {
            _currentMission = currentMission;
            for (var i = 0; i < currentMission.Waves.Length; i++) {
                var obj = Instantiate(WaveIndicator, Container);
                obj.SetActive(false);
                _indicators.Add(i, obj.GetComponent<RectTransform>());
            }

            UpdateIndicators();
        }

        public void Update() {
            UpdateIndicators();
        }

        private void UpdateIndicators() {
            if (_currentMission == null) {
                return;
            }

            for (var i = 0; i < _currentMission.Waves.Length; i++) {
                var wave = _currentMission.Waves[i];
                var currentTimeSec = MainController.TimeFromStartSec;
                var maxTimeSec = currentTimeSec + _totalWIdthSec;
                if (wave.SpawnTimeFromStartSec >= currentTimeSec &&
                    wave.SpawnTimeFromStartSec < maxTimeSec) {
                    _indicators[i].gameObject.SetActive(true);
                    var timeToSpawnSec = wave.SpawnTimeFromStartSec - currentTimeSec;
                    var width = Container.rect.width;
                    // The distance from the left grows as the spawn nears. With a width of 600, a
                    // wave 90 s away sits at 600 − 600·90/360 = 450, and a wave due now sits at
                    // 600. Waves already past, or 360 s or more away, are hidden.
                    var waveDistanceToContainerMax = width - (width * timeToSpawnSec) / _totalWIdthSec;
                    _indicators[i].anchoredPosition =
                        new Vector3(waveDistanceToContainerMax, _indicators[i].anchoredPosition.y);
                } else {
                    _indicators[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
