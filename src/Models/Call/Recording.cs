/*
 * Holds the locations and metadata of a call recording. The mic and phone channel URLs fall back
 * to names derived from LossyRecordingUrl when no value has been set.
 */
using CYVITIX.Service.Base.Attributes;

namespace CYVITIX.Service.Datastore.Postgres.Models.Call;

public class Recording
{
    public string RemoteId { get; set; } = string.Empty;
    public string RemoteRecordingUrl { get; set; } = string.Empty;
    
    [AttachSharedAccessToken]
    public string RecordingUrl { get; set; } = string.Empty;

    public string LossyRecordingUrl { get; set; } = string.Empty;
    
    private string _micRecordingUrl = string.Empty;
    
    [AttachSharedAccessToken]
    public string MicRecordingUrl
    {
        get
        {
            // The name is built by dropping the last four characters and keeping the last three,
            // so the URL must end in a dot and a three-character extension: "rec/a1.mp3" becomes
            // "rec/a1-mic.mp3".
            if (string.IsNullOrEmpty(_micRecordingUrl) && !string.IsNullOrEmpty(LossyRecordingUrl))
            {
                var fileNameWithoutExtension = LossyRecordingUrl[..^4];
                var fileExtension = LossyRecordingUrl[^3..];
                // The derived URL is stored in the backing field, so later changes to
                // LossyRecordingUrl do not affect it unless an empty value is set first.
                _micRecordingUrl = $"{fileNameWithoutExtension}-mic.{fileExtension}";
            }
            
            return _micRecordingUrl;
        }
        set => _micRecordingUrl = value;
    }

    private string _phoneRecordingUrl = string.Empty;

    [AttachSharedAccessToken]
    public string PhoneRecordingUrl
    {
        get
        {
            // Uses the same derivation as MicRecordingUrl with a "-phone" suffix: "rec/a1.mp3"
            // becomes "rec/a1-phone.mp3".
            if (string.IsNullOrEmpty(_phoneRecordingUrl) && !string.IsNullOrEmpty(LossyRecordingUrl))
            {
                var fileNameWithoutExtension = LossyRecordingUrl[..^4];
                var fileExtension = LossyRecordingUrl[^3..];
                _phoneRecordingUrl = $"{fileNameWithoutExtension}-phone.{fileExtension}";
            }
            
            return _phoneRecordingUrl;
        }
        set => _phoneRecordingUrl = value;
    }

    public string RecordingStatus { get; set; } = string.Empty; 
    public string RecordingService { get; set; } = string.Empty;
    public int DurationInSeconds { get; set; }
    public string RecordingCallSid { get; set; } = string.Empty;
    public int RecordingChannels { get; set; }
    public DateTime CreatedTime { get; set; }
}
