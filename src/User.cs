/*
 * Holds a user's object and Facebook ids and converts them to and from a Hashtable keyed by those
 * field names. The name lookup returns "You" when this user's objectId matches the user in
 * Blackboard's assynchMatchInfo. Otherwise it hands off to the callback-only overload.
 */
using UnityEngine;
using System.Collections;

public class User
{
	public string objectId;
	public string facebookId;
	
	public delegate void OnUserNameRetrieved(string _name);

	public delegate void OnImageURLRetrieved(string _imageURL);

	public User()
	{}

	public User(string _objectId, string _facebookId)
	{
		this.objectId = _objectId;
		this.facebookId = _facebookId;
	}

	public static User Decode(Hashtable _table)
	{
		User user = new User();
		// A null table yields a user with both ids null rather than failing.
		if (_table != null)
		{
			user.objectId = (string)_table["objectId"];
			user.facebookId = (string)_table["facebookId"];
		}
		return user;
	}

	public Hashtable Encode()
	{
		Hashtable table = new Hashtable();
		table["objectId"] = objectId;
		table["facebookId"] = facebookId;
		return table;
	}

#region experimental callback system		

	public void GetUserName(OnUserNameRetrieved _onUserNameRetrieved)
	{
	}

	public void GetUserName(bool _checkYou, OnUserNameRetrieved _onUserNameRetrieved)
	{
		if (_checkYou && Blackboard.Instance.assynchMatchInfo.user.objectId == this.objectId)
		{
			_onUserNameRetrieved("You");
		}
		else
		{
			GetUserName(_onUserNameRetrieved);
		}
	}

	public void GetImageURL(OnImageURLRetrieved _onImageURLRetrieved)
	{
	}
	#endregion
}
