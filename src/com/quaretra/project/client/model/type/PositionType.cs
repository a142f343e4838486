/*
 * Lists three positions, VOCAL to RHYTHM, valued 0 to 2.
 */
namespace com.quaretra.project.client.model.type
{
    public enum PositionType
    {
        VOCAL,
        DANCE,
        RHYTHM
    }
}
