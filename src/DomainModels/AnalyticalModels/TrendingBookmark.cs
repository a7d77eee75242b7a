/*
 * Holds an unsigned Count for the bookmark BookmarkId on a Date, together with the
 * BookmarkTemplate object itself.
 */
using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

public class TrendingBookmark : Entity
{
	public string BookmarkId { get; set; } = string.Empty;

	public DateTime Date { get; set; }

	public uint Count { get; set; }

	public BookmarkTemplate Bookmark { get; set; }
}
