/*
 * Steps start at 0, and NONE at -1 sits below every real step.
 */
namespace com.quaretra.project.client.model.type
{
    public enum TutorialStep
    {
        NONE = -1,
        AUTOSYNC_PLAY = 0,
        PROFILE_SETTING = 1
    }
}
