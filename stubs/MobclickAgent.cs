// Stand-in for the remote settings service: a setting is read from the environment variable of
// the same name, and is "" when that is not set.
using System;

public static class MobclickAgent
{
	public static string getConfigParams(string key)
	{
		return Environment.GetEnvironmentVariable(key) ?? "";
	}
}
