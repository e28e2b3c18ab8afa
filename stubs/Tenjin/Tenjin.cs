// Stand-in for the Tenjin attribution SDK: plain, it reports nowhere.
public static class Tenjin
{
  public static BaseTenjin getInstance(string apiKey) => new BaseTenjin();
}

public class BaseTenjin
{
  public void OptIn() { }
  public void OptOut() { }
  public void Connect() { }
}
