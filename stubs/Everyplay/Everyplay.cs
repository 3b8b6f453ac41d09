// Stands in for the Everyplay gameplay video plug-in. Logs each call, records and shows nothing.
public class Everyplay
{
	public static Everyplay SharedInstance { get; } = new Everyplay();

	public void Show() { ServiceLog.Call("Everyplay.Show"); }
	public void StartRecording() { ServiceLog.Call("Everyplay.StartRecording"); }
	public void StopRecording() { ServiceLog.Call("Everyplay.StopRecording"); }
	public void PauseRecording() { ServiceLog.Call("Everyplay.PauseRecording"); }
	public void ResumeRecording() { ServiceLog.Call("Everyplay.ResumeRecording"); }
	public void PlayLastRecording() { ServiceLog.Call("Everyplay.PlayLastRecording"); }

	public void SetMetadata(string key, string value)
	{
		ServiceLog.Call("Everyplay.SetMetadata", key, value);
	}
}
