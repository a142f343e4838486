/*
 * Lists four message kinds, valued 0 to 3 in declaration order.
 */
namespace com.quaretra.project.client.model.type
{
    public enum MessageType
    {
        CARD,
        NOTICE,
        EVENT,
        GIFT
    }
}
