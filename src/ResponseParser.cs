/*
 * Unwraps a server reply whose outer JSON object carries a "json" string and its "hash". It checks
 * the hash, decodes the inner object and returns its "data" object, throwing on any failure.
 */
using System.Collections.Generic;

public static class ResponseParser
{
	public static Dictionary<string, object> Parse(string response)
	{
		Dictionary<string, object> body = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
		if (body == null)
		{
			throw new System.Exception("Malformed body");
		}
		string json = body["json"] as string;
		string hash = body["hash"] as string;
		if (!Hasher.IsHashOf(json, hash))
		{
			throw new System.Exception("Malformed data");
		}
		Dictionary<string, object> content = MiniJSON.Json.Deserialize(body["json"] as string) as Dictionary<string, object>;
		// Only status 0 is rejected here, so any other value passes. A missing key throws
		// KeyNotFoundException rather than one of the messages above.
		int status = System.Convert.ToInt32(content["status"]);
		if (status == 0)
		{
			throw new System.Exception("Error status");
		}
		return content["data"] as Dictionary<string, object>;
	}
}
