/*
 * Sends Graph API calls and turns their JSON answers into plain values. FBExt.API puts formData
 * into a POST form, or for other methods escapes it into the query string. Extension.TryParse<T>
 * rejects results that have an error or no text, parses the text with LitJson and converts it
 * through Plain, so callers can walk it with ToFBDict and ToFBList. NetworkTime keeps the last
 * time the time server gave, for IsNewDay.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Facebook;

/// <summary>
/// Graph API calls with the query as GET parameters or POST fields.
/// </summary>
public static class FBExt
{
    public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData)
    {
        if (method == HttpMethod.POST)
        {
            var form = new UnityEngine.WWWForm();
            if (formData != null)
            {
                foreach (var pair in formData)
                {
                    form.AddField(pair.Key, pair.Value);
                }
            }
            FB.API(query, method, callback, form);
            return;
        }
        if (formData != null && formData.Count > 0)
        {
            var args = new List<string>();
            foreach (var pair in formData)
            {
                args.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value));
            }
            // Example: "/me/friends" with {"limit": "10"} becomes "/me/friends?limit=10"; a query
            // that already holds "?" gets "&limit=10" instead.
            query += (query.Contains("?") ? "&" : "?") + string.Join("&", args.ToArray());
        }
        // The null is cast so that the call binds to the overload taking a WWWForm.
        FB.API(query, method, callback, (UnityEngine.WWWForm)null);
    }
}

/// <summary>
/// JSON helpers for the Facebook answers: objects become Dictionary&lt;string, object&gt;, arrays
/// List&lt;object&gt;.
/// </summary>
public static class Extension
{
    public static int ToInt32(object o)
    {
        return Convert.ToInt32(o);
    }

    public static List<object> ToFBList(this object o)
    {
        return (List<object>)o;
    }

    public static Dictionary<string, object> ToFBDict(this object o)
    {
        return (Dictionary<string, object>)o;
    }

    /// <summary>
    /// Recurses through the tree: objects and arrays are rebuilt as dictionaries and lists, and
    /// leaves become bool, int, long, double or, for anything else, string.
    /// </summary>
    static object Plain(JsonData json)
    {
        if (json == null)
        {
            return null;
        }
        if (json.IsObject)
        {
            var dict = new Dictionary<string, object>();
            foreach (var key in json.Keys)
            {
                dict[key] = Plain(json[key]);
            }
            return dict;
        }
        if (json.IsArray)
        {
            var list = new List<object>();
            foreach (JsonData item in json)
            {
                list.Add(Plain(item));
            }
            return list;
        }
        if (json.IsBoolean) return (bool)json;
        if (json.IsInt) return (int)json;
        if (json.IsLong) return (long)json;
        if (json.IsDouble) return (double)json;
        return (string)json;
    }

    /// <summary>True when the call answered without an error.</summary>
    public static bool TryParse(this FBResult r)
    {
        return r != null && string.IsNullOrEmpty(r.Error);
    }

    /// <summary>
    /// A null result is handled: the extension call on null answers false. Example: an object
    /// answer asked for as Dictionary&lt;string, object&gt; succeeds, but the same answer asked for
    /// as List&lt;object&gt; returns false with value left at default.
    /// </summary>
    public static bool TryParse<T>(this FBResult r, out T value)
    {
        value = default(T);
        if (!r.TryParse() || string.IsNullOrEmpty(r.Text))
        {
            return false;
        }
        try
        {
            object parsed = Plain(JsonMapper.ToObject(r.Text));
            if (!(parsed is T))
            {
                return false;
            }
            value = (T)parsed;
            return true;
        }
        catch (JsonException)
        {
            return false;
        }
    }
}

/// <summary>
/// The time of the time server; IsNewDay compares with the last time it answered.
/// </summary>
public static class NetworkTime
{
    static DateTime? last;

    public static void Run(Action<DateTime?> onTime)
    {
        last = TimeServer.Now();
        onTime(last);
    }

    /// <summary>
    /// False until Run has stored a time. Only dates count, so a stored 00:10 against a last of
    /// 23:50 the day before answers true.
    /// </summary>
    public static bool IsNewDay(DateTime last)
    {
        return NetworkTime.last.HasValue && NetworkTime.last.Value.Date > last.Date;
    }
}
