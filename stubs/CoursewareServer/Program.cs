// Stand-in for the courseware server and its sign-in, which cannot be had here. It answers every
// address that the client's HttpParam builds, on loopback only, from data.json beside it, filtering
// and paging for real (0-based pages). Answers are {code, msg, data}; a bad id or a missing value
// answers a non-zero code with msg.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace CoursewareServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            WebApplication app = Start(args.Length > 0 ? args[0] : "http://localhost:5080/");
            Console.WriteLine("Courseware server stand-in listening on " + string.Join(", ", app.Urls));
            app.WaitForShutdown();
        }

        /// <summary>
        /// Starts the server on a loopback address (port 0 takes a free port; app.Urls tells which).
        /// </summary>
        public static WebApplication Start(string url)
        {
            string host = new Uri(url).Host;
            if (host != "localhost" && !(IPAddress.TryParse(host, out IPAddress ip) && IPAddress.IsLoopback(ip)))
            {
                throw new ArgumentException("The stand-in listens on loopback only: " + url);
            }
            JsonObject data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"))).AsObject();

            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            WebApplication app = builder.Build();
            string[] methods = { "GET", "POST" };

            app.MapMethods("/api/user/info", methods, () => Answer(data["user"]));

            app.MapMethods("/api/courseware/tags", methods, () => Answer(new JsonObject
            {
                ["school_section_list"] = data["school_section_list"].DeepClone(),
                ["subject_list"] = data["subject_list"].DeepClone(),
                ["volume_list"] = data["volume_list"].DeepClone(),
                ["edition_list"] = new JsonArray(),
                ["periodIndex"] = 0,
                ["subjectIndex"] = -1,
                ["gradeIndex"] = 0,
                ["volumeIndex"] = 0,
                ["editionIndex"] = 0,
            }));

            app.MapMethods("/api/courseware/editions", methods, (HttpRequest req) =>
            {
                if (!Ints(req, out int[] v, out string missing, "subject_id", "period_id", "grade_id", "volume_id"))
                {
                    return Fail("缺少参数 " + missing);
                }
                JsonNode period = Find(data, "school_section_list", "id", v[1]);
                if (Find(data, "subject_list", "id", v[0]) == null || period == null
                    || Find(period.AsObject(), "grade_list", "id", v[2]) == null || Find(data, "volume_list", "id", v[3]) == null)
                {
                    return Fail("学科、学段、年级或册不存在");
                }
                return Answer(new JsonArray(data["editions"].AsArray()
                    .Where(e => Int(e, "subject_id") == v[0] && Int(e, "period_id") == v[1])
                    .Select(e => (JsonNode)new JsonObject { ["id"] = Int(e, "id"), ["name"] = (string)e["name"], ["book_type"] = Int(e, "book_type") })
                    .ToArray()));
            });

            app.MapMethods("/api/courseware/catalogs", methods, (HttpRequest req) =>
            {
                if (!Ints(req, out int[] v, out string missing, "edition_id", "grade_id", "subject_id", "volume", "page_no", "page_size"))
                {
                    return Fail("缺少参数 " + missing);
                }
                if ((v[0] != 0 && Find(data, "editions", "id", v[0]) == null) || Find(data, "subject_list", "id", v[2]) == null
                    || !data["school_section_list"].AsArray().Any(p => Find(p.AsObject(), "grade_list", "id", v[1]) != null)
                    || Find(data, "volume_list", "id", v[3]) == null || v[4] < 0 || v[5] <= 0)
                {
                    return Fail("版本、年级、学科、册或分页不正确");
                }
                bool withCourseware = req.Query["with_courseware"] == "true";
                JsonNode[] catalogs = data["catalogs"].AsArray()
                    .Where(c => Int(c, "edition_id") == v[0] && Int(c, "grade_id") == v[1] && Int(c, "subject_id") == v[2] && Int(c, "volume_id") == v[3])
                    .ToArray();
                JsonArray nodes = new JsonArray();
                JsonArray all = new JsonArray();
                foreach (JsonNode c in catalogs)
                {
                    JsonNode[] page = withCourseware ? Page(data, Int(c, "catalog_id"), v[4], v[5]) : new JsonNode[0];
                    nodes.Add(new JsonObject { ["catalog_id"] = Int(c, "catalog_id"), ["name"] = (string)c["name"], ["child_list"] = new JsonArray(page) });
                    foreach (JsonNode item in page)
                    {
                        all.Add(item.DeepClone());
                    }
                }
                return Answer(new JsonObject
                {
                    ["catalog_list"] = new JsonArray(catalogs.Select(c => (JsonNode)new JsonObject { ["catalog_id"] = Int(c, "catalog_id"), ["name"] = (string)c["name"] }).ToArray()),
                    ["catalog_courseware_list"] = nodes,
                    ["courseware_list"] = all,
                });
            });

            app.MapMethods("/api/courseware/list", methods, (HttpRequest req) =>
            {
                if (!Ints(req, out int[] v, out string missing, "catalog_id", "subject_id", "page_no", "page_size"))
                {
                    return Fail("缺少参数 " + missing);
                }
                JsonNode catalog = Find(data, "catalogs", "catalog_id", v[0]);
                if (catalog == null || Int(catalog, "subject_id") != v[1] || v[2] < 0 || v[3] <= 0)
                {
                    return Fail("目录、学科或分页不正确");
                }
                return Answer(new JsonArray(Page(data, v[0], v[2], v[3])));
            });

            app.MapMethods("/courseware/preview", methods, (HttpRequest req) =>
            {
                JsonNode item = Ints(req, out int[] v, out string missing, "courseware_id") ? Find(data, "courseware", "courseware_id", v[0]) : null;
                if (item == null)
                {
                    return Fail("课件不存在");
                }
                string name = WebUtility.HtmlEncode((string)item["name"]);
                return Results.Content("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + name + "</title></head><body>"
                    + "<h1>" + name + "</h1><p>作者:" + WebUtility.HtmlEncode((string)item["user_name"]) + "</p>"
                    + "<p>下载:" + Int(item, "download_num") + "</p></body></html>", "text/html; charset=utf-8");
            });

            app.Start();
            return app;
        }

        private static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private static IResult Answer(JsonNode data)
        {
            return Results.Content(new JsonObject { ["code"] = 0, ["msg"] = "成功", ["data"] = data.DeepClone() }.ToJsonString(json), "application/json; charset=utf-8");
        }

        private static IResult Fail(string msg)
        {
            return Results.Content(new JsonObject { ["code"] = 1, ["msg"] = msg, ["data"] = null }.ToJsonString(json), "application/json; charset=utf-8");
        }

        private static int Int(JsonNode node, string key)
        {
            return node[key].GetValue<int>();
        }

        private static JsonNode Find(JsonObject owner, string list, string key, int id)
        {
            return owner[list].AsArray().FirstOrDefault(n => Int(n, key) == id);
        }

        /// <summary>
        /// One catalog's courseware, page pageNo (0-based) of pageSize items.
        /// </summary>
        private static JsonNode[] Page(JsonObject data, int catalogId, int pageNo, int pageSize)
        {
            return data["courseware"].AsArray().Where(c => Int(c, "catalog_id") == catalogId)
                .Skip(pageNo * pageSize).Take(pageSize).Select(c => c.DeepClone()).ToArray();
        }

        /// <summary>
        /// Reads the named query values as whole numbers; false names the first one missing or bad.
        /// </summary>
        private static bool Ints(HttpRequest req, out int[] values, out string missing, params string[] names)
        {
            values = new int[names.Length];
            missing = null;
            for (int i = 0; i < names.Length; i++)
            {
                if (!int.TryParse(req.Query[names[i]], out values[i]))
                {
                    missing = names[i];
                    return false;
                }
            }
            return true;
        }
    }
}
