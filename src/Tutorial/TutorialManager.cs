/*
 * Walks through a list of tutorial steps in order. Start begins at the first step unless progress
 * already marks the tutorial complete. CompleteStep advances only when the reported type matches
 * the current step, and passing the last step records completion in ProgressManager.
 */
using System.Collections.Generic;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using UnityEngine;

namespace Assets.Scripts.Tutorial
{
    public class TutorialManager : PersistentSingleton<TutorialManager>
    {
        public List<TutorialStep> Steps;
        [HideInInspector]
        public TutorialStep CurrentStep;
        private ProgressManager _progressManager;

        /// <summary>
        /// Starts at -1 so the first NextStep lands on index 0; an empty Steps list completes at
        /// once.
        /// </summary>
        private int _currentStepIndex = -1;

        void Start()
        {
            _progressManager = ProgressManager.Instance;
            if (_progressManager.TutorialIsComplete())
                return;
            NextStep();
        }

        public bool IsComplete()
        {
            return _progressManager.TutorialIsComplete();
        }

        public void NextStep()
        {
            _currentStepIndex++;
            if (Steps.Count > _currentStepIndex)
            {
                CurrentStep = Steps[_currentStepIndex];
            }
            else
            {
                Complete();
            }
        }

        public bool CompleteStep(TutorialStepType step)
        {
            // Other step types are ignored and return false, which keeps the steps in order.
            if (CurrentStep.Type == step)
            {
                CurrentStep.IsComplete = true;
                NextStep();
                return true;
            }

            return false;
        }

        void Complete()
        {
            _progressManager.CompleteTutorial();
        }
    }
}
