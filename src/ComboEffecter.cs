using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// Combo effect of review A: shows the combo count for a while after each correct answer in a
    /// row.
    /// </summary>
    public class ComboEffecter : MonoBehaviour
    {
        public GameObject root;
        public Text comboCount;
        public float showTime = 1f;

        private Coroutine _corHide;

        public void comboEff(int combo)
        {
            Debug.Log("ComboEffecter.comboEff.0  combo: " + combo);
            comboCount.text = combo.ToString();
            root.SetActive(true);

            // A new combo restarts the display time.
            if (_corHide != null)
            {
                StopCoroutine(_corHide);
            }
            _corHide = StartCoroutine(CorHide());
        }

        IEnumerator CorHide()
        {
            yield return new WaitForSeconds(showTime);
            root.SetActive(false);
            _corHide = null;
        }
    }
}
