using Assets.Scripts.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace TanksMP
{
    public class UIGame : MonoBehaviour
    {
        public Text TutorialText;

        /// <summary>
        /// Shows the current step's text, and nothing once the tutorial is complete.
        /// </summary>
        private void Update()
        {
            var tutorial = TutorialManager.Instance;
            TutorialText.text = tutorial.IsComplete() ? "" : tutorial.CurrentStep.Text;
        }

        public void CompleteTutorialStep(TutorialStepType step)
        {
            if (!TutorialManager.Instance.IsComplete())
            {
                TutorialManager.Instance.CompleteStep(step);
            }
        }
    }
}
