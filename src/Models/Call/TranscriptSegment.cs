namespace CYVITIX.Service.Base.Models
{
    /// <summary>
    /// One piece of a call's live transcript as the transcription feed delivers it. Source names the
    /// side that spoke ("mic"/"agent" or "phone"/"customer"); StartTime and EndTime are offsets into
    /// the call; IsFinal marks a settled segment rather than an interim chunk.
    /// </summary>
    public class TranscriptSegment
    {
        public string Transcript { get; set; }
        public string Source { get; set; }
        public bool IsFinal { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public double? Confidence { get; set; }
        public DateTime? CreatedDate { get; set; } = DateTime.UtcNow;
    }
}
