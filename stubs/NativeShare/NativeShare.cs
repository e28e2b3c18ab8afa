// Stand-in for NativeShare, the phone's share sheet: what it would hand on is printed.
using System;

public class NativeShare
{
  string file, text;

  public NativeShare AddFile(string path) { file = path; return this; }
  public NativeShare SetText(string value) { text = value; return this; }
  public void Share() { Console.WriteLine("share: " + text + " (" + file + ")"); }
}
