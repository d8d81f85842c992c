// Stand-in for Stan's Assets' Android Twitter plugin: not a real provider; signing in always succeeds
// with a fixed local test user, and nothing is posted.
using System;
using SA.Common.Models;

public class AndroidTwitterManager
{
	public const string LocalUserId = "local-test-user";

	public event Action<TWResult> OnTwitterInitedAction;
	public event Action<TWResult> OnPostingCompleteAction;
	public event Action<TWResult> OnUserDataRequestCompleteAction;
	public event Action<TWResult> OnAuthCompleteAction;

	public bool IsAuthed { get; private set; }

	public TwitterUserInfo userInfo = new TwitterUserInfo();

	public void Init()
	{
		if (OnTwitterInitedAction != null)
			OnTwitterInitedAction(new TWResult(true, string.Empty));
	}

	// Signs the local test user in, then reports its user data as loaded.
	public void AuthenticateUser()
	{
		IsAuthed = true;
		if (OnAuthCompleteAction != null)
			OnAuthCompleteAction(new TWResult(true, LocalUserId));
		if (OnUserDataRequestCompleteAction != null)
			OnUserDataRequestCompleteAction(new TWResult(true, LocalUserId));
	}

	public void LogOut()
	{
		IsAuthed = false;
	}
}

public class TWResult : Result
{
	public readonly string data;

	public TWResult(bool isSucceeded, string data) : base(isSucceeded)
	{
		this.data = data;
	}
}

public class TwitterUserInfo
{
	public void LoadProfileImage()
	{
	}

	public void LoadBackgroundImage()
	{
	}
}
