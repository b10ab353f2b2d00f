/// <summary>
/// Event payload classes: ErrorEventArgs adds a message to a request code and permission, and
/// ResultEventArgs carries denined and granted arrays.
/// </summary>
public class ErrorEventArgs : CheckEventArgs {
	public string message{ get; set; }
}

public class CheckEventArgs : System.EventArgs {

	public int requestCode{ get; set; }
	public string permission { get; set; }
}

public class ResultEventArgs : System.EventArgs{

	public int requestCode{ get; set; }
	public string[] denined { get; set; }
	public string[] granted { get; set; }
}
