/*
 * Lists the four states a message can be in, valued 0 to 3.
 */
namespace com.quaretra.project.client.model.type
{
    public enum MessageStatus
    {
        UNCONFIRMED,
        OPENED,
        DELETED,
        EXPIRED
    }
}
