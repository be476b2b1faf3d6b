using UnityEngine;
using UnityEngine.UI;

namespace SceneMain.Prefabs
{
    /// <summary>
    /// Shows how many uses a card has left; hidden for cards without a use limit.
    /// </summary>
    public class HandCardUseCounter : MonoBehaviour
    {
        public Text Counter;

        public void Init(int? useCount)
        {
            Counter.gameObject.SetActive(useCount.HasValue);
            if (useCount.HasValue)
            {
                UpdateState(useCount.Value);
            }
        }

        public void UpdateState(int useCountLeft)
        {
            Counter.text = useCountLeft.ToString();
        }
    }
}
