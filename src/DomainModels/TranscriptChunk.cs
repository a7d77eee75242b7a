/*
 * One ordered slice of a call transcript, found by call id and chunk index. It holds its start and
 * end offsets in seconds, the speaker (mixed by default), agent, team and direction context, and
 * the embedding version it was built with.
 */
using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class TranscriptChunk : EntityV2
{
    public Guid CallId { get; set; }
    public int ChunkIndex { get; set; }
    public string Speaker { get; set; } = "mixed";
    public int StartOffsetSec { get; set; }
    public int EndOffsetSec { get; set; }
    public DateTime CallStartTime { get; set; }
    public string Content { get; set; } = string.Empty;

    public string? UserId { get; set; }
    public string? AgentName { get; set; }
    public string? TeamId { get; set; }
    public string? Direction { get; set; }

    public int EmbeddingVersion { get; set; } = 1;
}
