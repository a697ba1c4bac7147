/*
 * Type and Text serialize as fields; IsComplete, being a property, is not serialized by Unity.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Tutorial
{
    [Serializable]
    public class TutorialStep
    {
        public TutorialStepType Type;
        public string Text;
        public bool IsComplete { get; set; }
    }
}
