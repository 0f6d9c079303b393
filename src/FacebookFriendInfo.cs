/*
 * Plain data for a friend entry: id, name, whether the app is installed, and an extra string map
 * that the constructor leaves null.
 */
using System.Collections.Generic;

public class FacebookFriendInfo
{
	public string id;
	public string name;
	public bool appInstalled;
	
	public Dictionary<string, string> other;	

	public FacebookFriendInfo(string id, string name, bool appInstalled)
	{
		this.id = id;
		this.name = name;
		this.appInstalled = appInstalled;
	}
}
