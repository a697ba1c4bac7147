using System.Collections;
using UnityEngine;

namespace Tanks.Effects
{
    /// <summary>
    /// Shows the outline renderer for FlashTime seconds when the object is damaged.
    /// </summary>
    public class DamageOutlineFlash : MonoBehaviour
    {
        public Renderer OutlineRenderer;
        public float FlashTime = 0.1f;

        public void StartDamageFlash()
        {
            StartCoroutine(Flash());
        }

        private IEnumerator Flash()
        {
            OutlineRenderer.enabled = true;
            yield return new WaitForSeconds(FlashTime);
            OutlineRenderer.enabled = false;
        }
    }
}
