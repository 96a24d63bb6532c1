/*
 * Collects the server request paths as shared string fields: account actions, mail, friends and
 * friend lookups, gifts, invites, the leaderboard, guilds and party members.
 */
using System;

/// <summary>
/// Every member is static, so the public empty constructor is never needed to read a path.
/// </summary>
public class JsContents
{
	public JsContents()
	{ }

	/// <summary>
	/// These are static readonly rather than const, so callers read each value from this class when
	/// the program runs and are not left holding a copy fixed at their own compile time. Each value
	/// begins with a slash and has no host.
	/// </summary>
	public static readonly String JS_BLOCK = "/users/block";
	public static readonly String JS_SENDMAIL = "/users/sendmail";
	public static readonly String JS_MAILS = "/users/mails";

	public static readonly String JS_FRIENDS = "/users/friends";
	public static readonly String JS_SIMPLE_FRIENDS = "/users/simpleprofile";
	public static readonly String JS_SIMPLE_STAGEINFO = "/users/simplestage";
	public static readonly String JS_CHECKFRIENDS = "/users/checkfriends";

	public static readonly String JS_AUTH = "/users/auth";
	public static readonly String JS_LOGOUT = "/users/logout";
	public static readonly String JS_LEADERBOARD = "/users/leaderboard";
	/// <summary>
	/// This field holds the same string as JS_LEADERBOARD, so requests built from either name use
	/// an identical path.
	/// </summary>
	public static readonly String JS_SIMPLE_SOCIAL_FRIENDS = "/users/leaderboard";
	public static readonly String JS_RENDOMFRIENDS = "/users/randomfriends";
	public static readonly String JS_SIMPLE_RENDOMFRIENDS = "/users/randomsimpleprofile";
	public static readonly String JS_FINDFRIEND = "/users/findfriend";
	public static readonly String JS_SIMPLE_FINDFRIEND = "/users/findsimpleprofile";
	public static readonly String JS_INVITEFRIEND = "/users/invitefriend";
	public static readonly String JS_ALLOWFRIEND = "/users/allowfriend";
	public static readonly String JS_KICKOUTFRIEND = "/users/kickoutfriend";
	public static readonly String JS_GIFTS = "/users/gifts";
	public static readonly String JS_GIFT = "/users/gift";
	public static readonly String JS_INVITES = "/users/invites";
	public static readonly String JS_INVITESOCIAL = "/users/invitesocial";

	/// <summary>
	/// The guild paths follow, each under the same /users prefix.
	/// </summary>
	public static readonly String JS_GUILDNAME = "/users/guildname";
	public static readonly String JS_GUILD = "/users/guild";
	public static readonly String JS_GUILDS = "/users/guilds";
	public static readonly String JS_GUILDMEMBERS = "/users/guildmembers";
	public static readonly String JS_JOINGUILD = "/users/joinguild";
	public static readonly String JS_ALLOWGUILD = "/users/allowguild";
	public static readonly String JS_KICKOUTGUILD = "/users/kickoutguild";
	public static readonly String JS_ATTENDGUILD = "/users/attendguild";
	public static readonly String JS_MODIFYGUILD = "/users/modifyguild";
	public static readonly String JS_DELEGATEGUILD = "/users/delegateguild";
	public static readonly String JS_UNREGISTGUILD = "/users/unregistguild";

	/// <summary>
	/// The party path stands alone, as the last entry of the class.
	/// </summary>
	public static readonly String JS_PARTYMEMBERS = "/users/partymembers";
}
