/*
 * Holds the running call record for one contact: call counts by result, total call, recording and
 * transcription lengths in seconds, the last call's status and length, averages, a count of failed
 * calls in a row, a PhoneInsightStatus, and the dates of the last call and last successful call.
 */
using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

public class Insight : Entity
{
	public string ContactId { get; set; } = string.Empty;

	public string ContactNo { get; set; } = string.Empty;

	public long TotalCallLengthInSeconds { get; set; }

	public long TotalCallRecordingLengthInSeconds { get; set; }

	public long TotalCallTranscriptionLengthInSeconds { get; set; }

	public int TotalNoOfCalls { get; set; }

	public int NoOfSuccessCalls { get; set; }

	public int NoOfFailedCalls { get; set; }

	public int NoOfDisconnectedCalls { get; set; }

	public string LastCallStatus { get; set; } = string.Empty;

	/// <summary>
	/// A float, unlike the whole-second int in LastCallLengthInSeconds, so fractions of a second
	/// are kept.
	/// </summary>
	public float AverageCallLengthInSeconds { get; set; }

	public int LastCallLengthInSeconds { get; set; }

	public float NoOfAverageCallsPerWeeks { get; set; }

	public int ContinuosFailedCallsCount { get; set; }

	public PhoneInsightStatus InsightStatus { get; set; }

	/// <summary>
	/// Not nullable, so a contact with no successful call still holds default(DateTime) unless a
	/// value is set.
	/// </summary>
	public DateTime LastSuccessfulCallDate { get; set; }

	public DateTime LastCalledDate { get; set; }

	public DateTime Date { get; set; }
}
