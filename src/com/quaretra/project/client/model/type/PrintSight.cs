/*
 * Lists six screens, valued 0 to 5 in declaration order.
 */
namespace com.quaretra.project.client.model.type
{
    public enum PrintSight
    {
        LOBBY,
        SELECT_MUSIC,
        INGAME,
        RESULT,
        INVENTORY,
        CARD_BOOK
    }
}
