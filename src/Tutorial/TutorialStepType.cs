/*
 * The kinds of tutorial step that UIGame passes on when it completes a step.
 */
namespace Assets.Scripts.Tutorial
{
    public enum TutorialStepType
    {
        RotateTurret,
        UseBooster
    }
}
