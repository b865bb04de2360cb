using System;
using System.Collections;
using UnityEngine;

public class FBprofile
{
	/// <summary>
	/// Nombre de usuario
	/// </summary>
	public String name;
	/// <summary>
	/// Id en Facebook
	/// </summary>
	public String id;
	/// <summary>
	/// Link a Facebook a su foto de perfil
	/// </summary>
	public String picture;
	/// <summary>
	/// Foto de perfil en Texture2D
	/// </summary>
	public Texture2D photo;

	public String score = "0";
	/// <summary>
	/// Para los invitados, si han confirmado o no.
	/// </summary>
	public String confirmed = "0";

	/// <summary>
	/// Su posición en el ranking global. El valor por defecto es +999
	/// </summary>
	public String globalRank = "+999";

	/// <summary>
	/// Los amigos de Facebook
	/// </summary>
	public ArrayList friends;

	/// <summary>
	/// Lee su nombre, id y link de foto de perfil guardados en el telefono
	/// </summary>
	public FBprofile()
	{
		friends = new ArrayList();
		id = PlayerPrefs.GetString("user_profile_id", string.Empty);
		name = PlayerPrefs.GetString("user_profile_name", string.Empty);
		picture = PlayerPrefs.GetString("user_profile_picture", string.Empty);
	}
	
	/// <summary>
	/// Stores this id, name and picture in PlayerPrefs as the saved user, which the parameterless
	/// constructor reads back. friends is not created on this path.
	/// </summary>
	public FBprofile(string i, string n)
	{
		id = i;
		name = n;
		picture = "https://graph.facebook.com/" + id + "/picture?width=100&height=100";
		PlayerPrefs.SetString("user_profile_id",id);
		PlayerPrefs.SetString("user_profile_name",name);
		PlayerPrefs.SetString("user_profile_picture",picture);
		PlayerPrefs.Save();
	}
	
	public static FBprofile FBfriend(string i, string n, string s)
	{
	    // Starts from the saved user's stored fields with an empty friends list, then overwrites
	    // id, name, score and picture. None of this is saved to PlayerPrefs.
	    FBprofile fp = new FBprofile();
		fp.id = i;
		fp.name = n;
		fp.score = s;
		fp.picture = "https://graph.facebook.com/" + fp.id + "/picture?width=100&height=100";
		return fp;
	}
	
	public static FBprofile FBinvitation(string i, string n, string conf)
	{
		// Built the same way as FBfriend, with score fixed at "0" and the confirmation flag kept
		// as given.
		FBprofile fp = new FBprofile();
		fp.id = i;
		fp.name = n;
		fp.confirmed = conf;
		fp.score = "0";
		fp.picture = "https://graph.facebook.com/" + fp.id + "/picture?width=100&height=100";
		return fp;
	}
}
