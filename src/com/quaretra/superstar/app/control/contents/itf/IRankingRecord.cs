/*
 * Read-only ranking views: one wraps a raw IRecord with a RecordInfo list, a top record and a
 * total score; the other exposes a raw IUpdatedAt as both a long and a DateTime.
 */
using System;
using System.Collections.Generic;
using com.quaretra.superstar.client.model.account.based;
using com.quaretra.superstar.app.control.contents.model;

namespace com.quaretra.superstar.app.control.contents.itf
{
    public interface IRankingRecord
    {
        IRecord Raw { get; }
        List<RecordInfo> List { get; }
        RecordInfo TopRecord { get; }
        int TotalScore { get; }
    }

    public interface IRankingTime
    {
        IUpdatedAt Raw { get; }
        long UpdatedTimeMs { get; }
        DateTime UpdatedTime { get; }
    }
}
