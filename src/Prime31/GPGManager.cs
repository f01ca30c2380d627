/*
 * Declares three enums with explicit integer values, keeping each member's number fixed regardless
 * of declaration order.
 */
using UnityEngine;


namespace Prime31
{
	public enum GPGSnapshotConflictPolicy
	{
		/// <summary>
		/// Numbering starts at 2, so this enum's default value 0 has no named member.
		/// </summary>
		LastKnownGood = 2,
		MostRecentlyModified = 3
	}


	public enum GPGQuestState
	{
		Upcoming = 0,
		Open = 1,
		Accepted = 2,
		Completed = 3,
		Expired = 4,
		Failed = 5
	}


	public enum GPGRoomUpdateStatus
	{
		STATUS_OK = 0,
		STATUS_CLIENT_RECONNECT_REQUIRED = 2,
		STATUS_REAL_TIME_CONNECTION_FAILED = 7000,
		STATUS_MULTIPLAYER_DISABLED = 6003,
		STATUS_INTERNAL_ERROR = 1,
		STATUS_IOS_DOESNT_HAVE_THIS = 666
	}
}
