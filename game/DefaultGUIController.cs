using UnityEngine;

/// <summary>
/// Base of the GUI controllers: DefaultGUI passes the clicks on its objects to one of these, and
/// the engine's Start and Update reach CustomStart and CustomUpdate.
/// </summary>
public abstract class DefaultGUIController : MonoBehaviour
{
	protected void Start()
	{
		CustomStart();
	}

	protected void Update()
	{
		CustomUpdate();
	}

	public abstract void CustomStart();

	public abstract void CustomUpdate();

	public abstract void OnClickListener(string gameobj, string element, int index);

	public abstract void OnAuxClickListener(string gameobj, string element);
}
