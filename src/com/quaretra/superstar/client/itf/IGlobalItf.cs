/*
 * Small read-only contracts shared by client models. ITiming and ISorted let asset types that use
 * different JSON keys expose one start/end window and one order index. IUser, IRecord and
 * IUpdatedAt describe account data.
 */
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.itf;
using com.quaretra.superstar.client.model.account.based;

namespace com.quaretra.superstar.client.itf
{
    public interface ITiming
    {
        long? timeStartAt { get; }
        long? timeEndAt { get; }
    }

    public interface ISorted
    {
        short index { get; }
    }
}

namespace com.quaretra.superstar.client.model.account.based
{
    public interface IUser
    {
        long objectID { get; }
        string nickname { get; }
        short? profileImage { get; }
        LeaderCard leaderCard { get; }
    }

    /// <summary>
    /// Holds five numbered music-ID and score pairs as separate members rather than a collection,
    /// so any reader must address each slot by name.
    /// </summary>
    public interface IRecord
    {
        short music1ID { get; }
        int score1 { get; }

        short music2ID { get; }
        int score2 { get; }

        short music3ID { get; }
        int score3 { get; }

        short music4ID { get; }
        int score4 { get; }

        short music5ID { get; }
        int score5 { get; }
    }

    public interface IUpdatedAt
    {
        long updatedAt { get; }
    }
}
