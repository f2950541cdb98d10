// Stand-in for the game's rank server and its client (not the server's code). It keeps each
// device's latest entry in memory and answers GetRank from what was sent: most passengers first,
// the top 20, and this device's place ("self", 0 if it sent nothing).
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class HttpNet
{
    public static HttpNet instance = new HttpNet();

    readonly Dictionary<string, (string name, int level, int point)> entries = new Dictionary<string, (string, int, int)>();

    public void SendMes(string name, string imei, int level, int point, string package) => entries[imei] = (name, level, point);

    public void GetRank(string name, string imei, int level, string package)
    {
        var order = entries.OrderByDescending(e => e.Value.point).ToList();
        var rank = new JsonData();
        rank.SetJsonType(JsonType.Array);
        for (int i = 0; i < order.Count && i < 20; i++)
        {
            var row = new JsonData();
            row["rank"] = i + 1;
            row["name"] = order[i].Value.name;
            row["num"] = order[i].Value.point;
            row["level"] = order[i].Value.level;
            rank.Add(row);
        }
        var answer = new JsonData();
        answer["rank"] = rank;
        answer["self"] = order.FindIndex(e => e.Key == imei) + 1;
        EventManager.GetInstance.DispatchEvent("RankSuccess", answer);
    }
}
