using System;

/// <summary>
/// Esto es un controlador de GUI cualquiera. Existen los controladores de cada menu
/// </summary>
public class MenuController : DefaultGUIController {

	public static event Action<string,int> clickedButton;
	public static event Action<string> clickedAux;
	
	public override void CustomStart()
	{
	}
	
	public override void CustomUpdate()
	{
	}

	/// <summary>
	/// Handlers receive "objectName!elementName". index is the array cell, or 0 otherwise, and the
	/// "awake" notice comes through here too.
	/// </summary>
	public override void OnClickListener(string gameobj, string element, int index)
	{
		if(clickedButton != null)
			clickedButton(gameobj + "!" + element, index);
	}
	
	public override void OnAuxClickListener(string gameobj, string element)
	{
		if(clickedAux != null)
			clickedAux(gameobj + "!" + element);
	}
}
