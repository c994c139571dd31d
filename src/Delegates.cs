namespace SmartDeviceApplication1
{
	public enum InputMode { Mouse, Keybord, AcceptNothing }

	/// <summary>
	/// Counts are in bytes: sended so far out of total, both cut to int.
	/// </summary>
	public delegate void ProcessFileTransferProgress(int sended,int total);
	/// <summary>
	/// error is empty whenever isok is true.
	/// </summary>
	public delegate void ProcessFileReceiveFinished(bool isok,string error);
	public delegate void ProcessMessageBeginSend();
	public delegate void ProcessMouseLeftClick(int x,int y);
	public delegate void ProcessKeyDownCommand(string keycommand);
	public delegate void ProcessInputModeChanged(InputMode mode);
	public delegate void ProcessD0KeyPressed();
	public delegate void ProcessNewFileSendedToPC(FileItem file);
}
