using System;

public class DCHandler
{
	public delegate void Handler();
}

[Serializable]
public class DCStringIntPair
{
	public string key;
	public int val;
}
