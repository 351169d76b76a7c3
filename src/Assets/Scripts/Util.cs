/*
 * Static grab-bag of helpers that Unity game code calls directly: random draws, frame-rate-scaled
 * smoothing, angle and vector conversions, string and loose JSON-like formatting, hierarchy walks,
 * coroutines for timed movement and delayed calls, and projectile arc math. Most random helpers
 * share one lazily created System.Random held in r. SampleMultinomial, SampleMultinomialWeighted,
 * the int RandomWithDeadZone and RandomBetweenVectors draw from UnityEngine.Random instead, so
 * seeding one source leaves the other untouched. The coroutine methods only build IEnumerators,
 * and a caller must pass them to StartCoroutine; RunNextFrame and Runin2Frames are the exception
 * and start theirs on GameManager.instance. GetArcVelocity builds on GetVerticalArcVelocity and
 * CalculateTimeToReachHeight and reads the latter's result class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using DG.Tweening;
using TMPro;
using System.Runtime.CompilerServices;
using Random = System.Random;


public static class Util {
    /// <summary>
    /// Extension form of a null-checked invoke: a null delegate is skipped silently, so callers can
    /// raise an event that has no subscribers.
    /// </summary>
    public static void SafeInvoke<T>(this Action<T> action, T arg) {
        action?.Invoke(arg);
    }
    /// <summary>
    /// Adds the floats in order; an empty list yields 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float SumList(List<float> list) {
        float result = 0;
        foreach (float f in list) {
            result += f;
        }
        return result;
    }
    /// <summary>
    /// Tests the bit for the layer in the mask's integer value: layer 3 checks bit value 8, so a
    /// mask of 8 or 12 returns true for it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool LayerMaskContains(LayerMask layermask, int layer) {
        return ((layermask.value & (1 << layer)) > 0);
    }
    /// <summary>
    /// Keeps the raw product when it lies within 0.01 of a whole number and otherwise rounds to one
    /// decimal. For example, 0.25 gives "25%", while 0.1234 gives 12.34 with remainder 0.34 and so
    /// "12.3%". For negative f the remainder is zero or negative, which takes the first branch.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetPercentageString(float f) {
        if ((f * 100) % 1 < .01f || (f * 100) % 1 > .99f) {
            return (f * 100) + "%";
        }
        else {
            return Math.Round(f * 100, 1) + "%";
        }
    }
    /// <summary>
    /// Pads or cuts the digits after the point to four, with no rounding. For example, 0.12345
    /// gives "12.345", which is padded to "345000", cut to "3450" and returned as "12.3450%". A
    /// whole-number product such as 50 (from 0.5) has no point and gets ".000%" appended.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetPercentageStringLong(float f) {
        string s = ((f * 100) + "");
        if (s.Contains(".")) {
            string[] splits = s.Split('.');
            splits[1] += "000";
            string result = splits[1][..4];
            return splits[0] + "." + result + "%";
        }
        return s + ".000%";
    }
    /// <summary>
    /// Unbounded overload: with infinite limits, the retry loop in the bounded version accepts the
    /// first draw.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float GetNormalDistFloat(float mean, float stdDev) {
        return GetNormalDistFloat(mean, stdDev, float.NegativeInfinity, float.PositiveInfinity);
    }
	/// <summary>
	/// Averages three uniform draws in [0,1), maps the average to [-1,1) and scales it by stdDev,
	/// so results fall between mean - stdDev and mean + stdDev and peak at mean; stdDev is thus the
	/// half-width of that span. For example, draws of 0.2, 0.5 and 0.8 average 0.5, map to 0 and
	/// return exactly mean. Results outside [min, max] are redrawn, so a window lying wholly
	/// outside that span keeps the loop running forever.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static float GetNormalDistFloat(float mean, float stdDev, float min, float max) {
		while (true) {
			float accum = ((float)random.NextDouble() + (float)random.NextDouble() + (float)random.NextDouble());
			float result = accum / 3;
			result = (result * 2) - 1;
			result *= stdDev;
			result += mean;
			
			if (result < min || result > max) {
				continue;
			}
			return result;
		}
	}

	/// <summary>
	/// Any NaN component makes sqrMagnitude NaN, so one check covers all three axes; infinite
	/// components give infinity instead and return false.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
    public static bool CheckNaNVector3(Vector3 nan) {
        if (float.IsNaN(nan.sqrMagnitude)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// A uniform value in [0,1) from the shared generator.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float GetRandomFloat() {
        return (float)random.NextDouble();
    }
    /// <summary>
    /// Index 0 is 'A' and 25 is 'Z'; any index outside 0..25 throws IndexOutOfRangeException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static char GetAlphabetCharacter(int i) {
        return Alphabet[i];
    }
    /// <summary>
    /// Creates the shared generator on first access and returns the same instance afterward. A
    /// Random already stored in r is used as is, so a seeded one placed there drives every method
    /// that reads this property.
    /// </summary>
    public static Random random {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            if (r == null) {
                r = new Random();
            }
            return r;
        }
    }

    // Whether the team is the hostile enemies' (not the player's allies)
    public static bool IsPelbeLia(Entity.TEAM team)
    {
        return team == Entity.TEAM.Enemy;
    }

    /// <summary>
    /// Next() returns a non-negative int, and an even value counts as true.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Coinflip() {
        return (random.Next() % 2 == 0);
    }

    /// <summary>
    /// A true coin flip gives 1 and a false one gives -1.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int OneOrNegativeOne() {
        return Coinflip() ? 1 : -1;
    }

    
    /// <summary>
    /// Applies the float overload per axis, so each component closes the same fraction of its own
    /// gap.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 FollowLerpFixed(Vector3 pos, Vector3 end, float speed) {
        float x = FollowLerpFixed(pos.x, end.x, speed);
        float y = FollowLerpFixed(pos.y, end.y, speed);
        float z = FollowLerpFixed(pos.z, end.z, speed);
        
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Moves fixedDeltaTime * speed of the remaining gap per call. With a 0.02 step and speed 5
    /// that is a tenth, so 0 toward 10 gives 1. The fraction is not clamped, so a product above 1
    /// passes end.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float FollowLerpFixed(float pos, float end, float speed) {
        return pos + ((end - pos) * Time.fixedDeltaTime * speed);
    }
    /// <summary>
    /// The unscaled branch defers to the float overload, which uses Mathf.Lerp with
    /// unscaledDeltaTime and so keeps moving while Time.timeScale is 0. The scaled branch
    /// multiplies speed by PHYSICS_SCALAR and then by deltaTime without clamping, as traced on the
    /// float overload.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 FollowLerp(Vector3 pos, Vector3 end, float speed, bool unscaled = false) {
        if (unscaled) {
            float x = FollowLerp(pos.x, end.x, speed, true);
            float y = FollowLerp(pos.y, end.y, speed, true);
            float z = FollowLerp(pos.z, end.z, speed, true);

            return new Vector3(x, y, z);
        }
        else {
            speed *= PHYSICS_SCALAR;

            float x = pos.x + ((end.x - pos.x) * Time.deltaTime * speed);
            float y = pos.y + ((end.y - pos.y) * Time.deltaTime * speed);
            float z = pos.z + ((end.z - pos.z) * Time.deltaTime * speed);

            return new Vector3(x, y, z);
        }
    }
    /// <summary>
    /// Computes the same per-axis linear step as the Vector3 FollowLerp in both branches.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 FollowSlerp(Vector3 pos, Vector3 end, float speed, bool unscaled = false) {
        if (unscaled) {
            float x = FollowLerp(pos.x, end.x, speed, true);
            float y = FollowLerp(pos.y, end.y, speed, true);
            float z = FollowLerp(pos.z, end.z, speed, true);

            return new Vector3(x, y, z);
        }
        else {
            speed *= PHYSICS_SCALAR;

            float x = pos.x + ((end.x - pos.x) * Time.deltaTime * speed);
            float y = pos.y + ((end.y - pos.y) * Time.deltaTime * speed);
            float z = pos.z + ((end.z - pos.z) * Time.deltaTime * speed);
            return new Vector3(x, y, z);
        }
    }
    /// <summary>
    /// The unscaled branch goes through Mathf.Lerp, which clamps its fraction, so unscaledDeltaTime
    /// * speed above 1 lands exactly on end. The scaled branch uses deltaTime * speed *
    /// PHYSICS_SCALAR unclamped. For example, speed 6 gives 6 * (1/60) * 1 = 0.1 of the gap at 60
    /// fps, but 6 * (1/30) * 2 = 0.4 at 30 fps.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float FollowLerp(float pos, float end, float speed, bool unscaled = false) {
        if (unscaled) {
            return Mathf.Lerp(pos, end, Time.unscaledDeltaTime * speed);
        }
        else {
            speed *= PHYSICS_SCALAR;
            return pos + ((end - pos) * Time.deltaTime * speed);
        }
    }
    /// <summary>
    /// Quaternion.Lerp clamps its fraction to [0,1] on both branches, so a long frame can at most
    /// reach end; the scaled branch applies the same PHYSICS_SCALAR factor as the float overload.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Quaternion FollowLerp(Quaternion pos, Quaternion end, float speed, bool unscaled = false) {
        if (unscaled) {
            return Quaternion.Lerp(pos, end, Time.unscaledDeltaTime * speed);
        }
        else {
            speed *= PHYSICS_SCALAR;
            return Quaternion.Lerp(pos, end, Time.deltaTime * speed);
        }
    }
    /// <summary>
    /// Same timing as the quaternion FollowLerp, but Slerp moves at an even angular rate along the
    /// arc.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Quaternion FollowSlerp(Quaternion pos, Quaternion end, float speed, bool unscaled = false) {
        if (unscaled) {
            return Quaternion.Slerp(pos, end, Time.unscaledDeltaTime * speed); ;
        }
        else {
            speed *= PHYSICS_SCALAR;
            return Quaternion.Slerp(pos, end, Time.deltaTime * speed);
        }
    }

    /// <summary>
    /// Reduces to 60 * deltaTime: 1 at 60 fps, 2 at 30 fps and 0.5 at 120 fps. A zero deltaTime
    /// gives 60 divided by infinity, which is 0.
    /// </summary>
    public static float PHYSICS_SCALAR {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            return 60 / (1 / Time.deltaTime);
        }
    }

    /// <summary>
    /// Fraction is time * 5 * deltaTime, clamped by Mathf.Lerp, so time 2 on a 0.02 s frame closes
    /// a fifth of the gap.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float SpringLerp(float from, float to, float time) {
        return Mathf.Lerp(from, to, time * 5 * Time.deltaTime);
    }

    /// <summary>
    /// Vector form of the same clamped spring step.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float time) {
        return Vector3.Lerp(from, to, time * 5 * Time.deltaTime);
    }

    /// <summary>
    /// Drops y and measures the heading of (x, z) with the Vector2 rule.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float Vector3ToDegrees(Vector3 vec) {
        return Vector2ToDegrees(new Vector2(vec.x, vec.z));
    }

    /// <summary>
    /// Negates atan2, converts to degrees, shifts by -90 and wraps negatives up by 360, giving [0,
    /// 360). So (0,-1) maps to 0, (-1,0) to 90, (0,1) to 180 and (1,0) to 270, running clockwise
    /// from -y.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float Vector2ToDegrees(Vector2 vec) {
        float result = -Mathf.Atan2(vec.y, vec.x);
        result = (180f / Mathf.PI) * result - 90f;
        if (result < 0) {
            result += 360;
        }
        return result;
    }

    /// <summary>
    /// Builds a unit vector at angle (90 - degrees) with x negated. So 0 gives (0,1), 90 gives
    /// (-1,0), 180 gives (0,-1) and 270 gives (1,0).
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector2 DegreesToVector2(float degrees) {
        float rad = ((float)Math.PI / 180f) * (-degrees + 90);
        float x = -Mathf.Cos(rad);
        float y = Mathf.Sin(rad);
        return new Vector2(x, y);
    }

    /// <summary>
    /// Passes the DegreesToVector2 result through ToXZ.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 DegreesToVector3(float degrees) {
        return DegreesToVector2(degrees).ToXZ();
    }
    /// <summary>
    /// Draws a uniform angle in [0,360) and turns it into a unit Vector2 via DegreesToVector2.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector2 RandomAngleVector3() {
        return DegreesToVector2(RandomRange(0, 360));
    }

    /// <summary>
    /// Draws each axis uniformly in [-1,1) and then normalizes; a draw with near-zero length
    /// becomes the zero vector under Normalize.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 RandomDirection() {
        Vector3 toRet = RandomRange(-1f, 1f) * Vector3.right + RandomRange(-1f, 1f) * Vector3.forward + RandomRange(-1f, 1f) * Vector3.up;
        toRet.Normalize();
        return toRet;
    }

    /// <summary>
    /// Writes each pair as "key" : "value" followed by a comma and newline, inserting keys and
    /// values as given. With standalone, the text is wrapped in braces and the last comma and
    /// newline are trimmed, so a single pair a→1 becomes {"a" : "1"}. Without standalone, the
    /// trailing ",\n" stays, leaving a fragment for concatenation into a larger object.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetDictionaryAsJSON(Dictionary<string, string> data, bool standalone = false) {
        string json = standalone ? "{" : "";

        foreach (string s in data.Keys) {
            json += "\"" + s + "\" : \"" + data[s] + "\",\n";
        }
        if (standalone) {
            json = json.TrimEnd('\n').TrimEnd(',');
        }

        return json + (standalone ? "}" : "");           
    }

    /// <summary>
    /// Uniform index by modulo; an empty array throws DivideByZeroException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetRandomIndex(object[] arr) {
        return random.Next() % arr.Length;
    }

    /// <summary>
    /// Tries the string as given, which accepts color names or #-prefixed hex. It then retries with
    /// "#" added so bare hex such as "ff8800" parses, and returns magenta if both attempts fail.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Color ColorFromHex(string hex) {
        //Adapted from https://stackoverflow.com/questions/10854211/convert-html-string-such-as-ffbbbbbb-to-system-drawing-color
        if (ColorUtility.TryParseHtmlString(hex, out Color toRet)) {
            return toRet;
        }
        else {
            return ColorUtility.TryParseHtmlString("#" + hex, out toRet) ? toRet : Color.magenta;
        }
    }
    /// <summary>
    /// Scales each channel to 0..255 and casts to byte, which truncates, so 0.5 becomes 127 (hex
    /// 7F). It then builds a rich-text color tag and leaves alpha out.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ColorText(string text, Color c) {
        return "<color=#" + ((byte)(255 * c.r)).ToString("X2") + ((byte)(255 * c.g)).ToString("X2") + ((byte)(255 * c.b)).ToString("X2") + ">" + text + "</color>";
    }

    /// <summary>
    /// Wraps text with the hex string exactly as passed, so the caller must include any "#".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ColorText(string text, string hex) {
        return "<color=" + hex + ">" + text + "</color>";
    }

    /// <summary>
    /// Same tag as ColorText, with the hex produced by ColorUtility.ToHtmlStringRGB.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ColorFromH(string text, Color c) {
        return "<color=#" + ColorUtility.ToHtmlStringRGB(c) + ">" + text + "</color>"; ;
    }


    /// <summary>
    /// Uniform in [min, max). With min greater than max the span is negative and values fall in
    /// (max, min].
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float RandomRange(float min, float max) {
        float range = max - min;
        return min + (float)random.NextDouble() * range;
    }

    /// <summary>
    /// Joins with commas inside brackets: "a" and "b" give "[a,b]", and an empty list gives "[]".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ListToString(List<string> list) {
        return $"[{string.Join(",", list)}]";
    }

    /// <summary>
    /// Same "[a,b]" format built by hand: every item but the last gets a trailing comma, and the
    /// last is added only when the list is not empty.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ListToString(List<object> list) {
        string toRet = "[";
        for (int i = 0; i < list.Count - 1; i++) {
            toRet += list[i];
            toRet += ",";
        }
        if (list.Count > 0) {
            toRet += list[list.Count - 1];
        }
        toRet += "]";
        return toRet;
    }

    /// <summary>
    /// Prints each object's name in the bracketed comma format.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ListToString(List<GameObject> list) {
        string toRet = "[";
        for (int i = 0; i < list.Count - 1; i++) {
            toRet += list[i].name;
            toRet += ",";
        }
        if (list.Count > 0) {
            toRet += list[list.Count - 1].name;
        }
        toRet += "]";
        return toRet;
    }
    /// <summary>
    /// Same as the GameObject version, reading each Enemy's name.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ListToString(List<Enemy> list) {
        string toRet = "[";
        for (int i = 0; i < list.Count - 1; i++) {
            toRet += list[i].name;
            toRet += ",";
        }
        if (list.Count > 0) {
            toRet += list[list.Count - 1].name;
        }
        toRet += "]";
        return toRet;
    }

    /// <summary>
    /// Array form of the object list printer.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ListToString(object[] list) {
        string toRet = "[";
        for (int i = 0; i < list.Length - 1; i++) {
            toRet += list[i];
            toRet += ",";
        }
        if (list.Length > 0) {
            toRet += list[list.Length - 1];
        }
        toRet += "]";
        return toRet;
    }

    /// <summary>
    /// In-place Fisher–Yates shuffle from the end: slot i swaps with a random slot in 0..i, so
    /// every ordering is equally likely given a uniform generator. Lists of 0 or 1 items are left
    /// as they are.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Shuffle<T>(this IList<T> list) {
        for (int i = list.Count - 1; i > 0; i--) {
            int k = random.Next(i + 1);
            T value = list[k];
            list[k] = list[i];
            list[i] = value;
        }
    }

    /// <summary>
    /// Writes items raw without quotes, comma-separated on one line after the opening bracket. For
    /// example, id "names" with a and b gives "names : [\na,b]\n".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetListAsJSONString(List<string> list, string id = null) {
        string result = "";
        if (id != null) {
            result += id + " : ";
        }
        result += "[\n";
        for (int i = 0; i < list.Count - 1; i++) {
            result += list[i] + ",";
        }
        if (list.Count > 0) {
            result += list[list.Count - 1];
        }
        result += "]\n";
        return result;
    }

    /// <summary>
    /// Writes each pair as key:value with no quotes, trims the final comma and closes the brace on
    /// its own line. For example, x→1 and y→2 give "{\nx:1,y:2\n}\n", and an empty dictionary
    /// yields "{\n\n}\n".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetDictAsJSONString(Dictionary<string, string> dict, string id = null) {
        string result = "";
        if (id != null) {
            result += id + " : ";
        }
        result += "{\n";
        foreach (KeyValuePair<string, string> kvp in dict) {
            result += kvp.Key + ":" + kvp.Value + ",";
        }
        result = result.TrimEnd(',');
        result += "\n}\n";
        return result;
    }

    /// <summary>
    /// Throws on every call.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowNullRef() {
        throw new NullReferenceException("Uh-oh!");
    }

    /// <summary>
    /// Picks in two passes: the first totals the weights, and the second walks the items,
    /// subtracting each weight until the random value falls under one. With A=1 and B=3 the total
    /// is 4, so a draw of 0 returns A and 1 to 3 return B. The sequence is enumerated twice and
    /// weightFunc runs up to three times per item, so both must give the same results each time.
    /// default(T) comes back only if the second pass runs out, and a zero total throws
    /// DivideByZeroException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T RandomSelection<T>(this IEnumerable<T> enumerable, Func<T, int> weightFunc) {
        int totalWeight = 0;
        foreach (T item in enumerable) {
            totalWeight += weightFunc(item);
        }
        int choice = random.Next() % totalWeight;
        foreach (T item in enumerable) {
            if (choice < weightFunc(item)) {
                return item;
            }
            choice -= weightFunc(item);
        }
        return default(T);
    }

    /// <summary>
    /// Uniform pick from the list; an empty list throws DivideByZeroException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T RandomSelection<T>(List<T> list) {
        int totalWeight = list.Count;
        int choice = random.Next() % totalWeight;
        return list[choice];
    }

    /// <summary>
    /// Scales UnityEngine.Random.value by the sum, so weights need not add to 1, then walks the
    /// running total until it reaches the target. For example, with {0.2, 0.5, 0.3} and a value of
    /// 0.6: 0.6 exceeds 0.2, the total becomes 0.7, and index 1 is returned. An empty array throws
    /// on the first element read.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int SampleMultinomial(float[] ps) {
        double sum = 0;
        for (int i = 0; i < ps.Length; i++) {
            sum += ps[i];
        }
        float target = (float)(sum * UnityEngine.Random.value);
        double choice = ps[0];
        int j = 0;
        while (target > choice) {
            choice += ps[++j];
        }

        return j;
    }

    /// <summary>
    /// Normalizes a copy of the weights, so the caller's array is unchanged, and turns it into a
    /// running total ending at 1. It returns the first index whose total reaches a uniform target:
    /// {1, 3} becomes {0.25, 1}, so a target of 0.5 returns 1.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int SampleMultinomialWeighted(float[] weights) {
        weights = (float[])weights.Clone();
        float sum = 0;
        for (int i = 0; i < weights.Length; i++) {
            sum += weights[i];
        }
        for (int i = 0; i < weights.Length; i++) {
            weights[i] /= sum;
        }

        //Now, integrate
        for (int i = 1; i < weights.Length; i++) {
            weights[i] += weights[i - 1];
        }

        //Pick randomly on the integral line.
        float target = UnityEngine.Random.value;
        int j = 0;
        while (weights[j] < target && j < weights.Length) {
            j++;
        }
        return j;
    }

    /// <summary>
    /// Backs GetAlphabetCharacter; its 26 letters set the valid index range.
    /// </summary>
    public const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

    /// <summary>
    /// Joins with ", " and no final "and": "a", "b" and "c" give "a, b, c", and an empty list gives
    /// "".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string PluraliseStrings(List<string> strings) {
        string result = "";
        for(int i = 0; i < strings.Count - 1; i++) {
            string s = strings[i];
            result += s + ", ";
        }
        if(strings.Count > 0) {
            result += strings[strings.Count - 1];
        }
        return result;
    }

    /// <summary>
    /// Vectors are structs, so these setters return an altered copy and leave the argument
    /// unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 SetX(float f, Vector3 vector) {
        Vector3 newV = vector;
        newV.x = f;
        return newV;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 SetY(float f, Vector3 vector) {
        Vector3 newV = vector;
        newV.y = f;
        return newV;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 SetZ(float f, Vector3 vector) {
        Vector3 newV = vector;
        newV.z = f;
        return newV;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector2 SetX(float f, Vector2 vector) {
        Vector2 newV = vector;
        newV.x = f;
        return newV;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector2 SetY(float f, Vector2 vector) {
        Vector2 newV = vector;
        newV.y = f;
        return newV;
    }
    /// <summary>
    /// Flattens onto the y = 0 plane while keeping x and z.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 ZeroY(in Vector3 vector) {
        return new Vector3(vector.x, 0, vector.z);
    }
    /// <summary>
    /// Distance between the two points after each is passed through ToXZ.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float LateralDistance(Vector3 a, Vector3 b) {
        return Vector2.Distance(a.ToXZ(), b.ToXZ());
    }

    // The ground point under t, or t's own position when no ground lies below
    public static Vector3 GetFloor(Transform t) {
        // The ray starts half a unit above t, so ground level with or slightly above t is still
        // hit. It reaches 100 units down, uses the terrain mask from GameManager and skips
        // triggers.
        return Physics.Raycast(t.position + Vector3.up * 0.5f, Vector3.down, out RaycastHit hit, 100f, GameManager.GetTerrainDetectionLayermask(), QueryTriggerInteraction.Ignore) ? hit.point : t.position;
    }

    /// <summary>
    /// Goes from the last child to the first; Destroy takes effect later in the frame, so
    /// childCount holds steady while the loop runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void DestroyChildren(Transform parent) {
        for (int i = parent.childCount - 1; i >= 0; i--) {
            Transform toDestroy = parent.GetChild(i);
            GameObject.Destroy(toDestroy.gameObject);
        }
    }

    /// <summary>
    /// Same clamped step as SpringLerp, with fraction time * 5 * deltaTime.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float Lerp(float start, float end, float time) {
        return Mathf.Lerp(start, end, time * 5 * Time.deltaTime);
    }

    /// <summary>
    /// Vector form of the same step.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 Lerp (Vector3 start, Vector3 end, float time) {
        return Vector3.Lerp(start, end, time * 5 * Time.deltaTime);
    }

    /// <summary>
    /// Each frame moves the world position along a straight line by elapsed/scrollTime, holding z
    /// at startPosition.z. It counts unscaled time, so it keeps running when timeScale is 0. After
    /// the loop the position snaps to endPosition, z included, and a scrollTime of 0 or less snaps
    /// at once.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerator ScrollObjectUnscaledTime(Transform transform, Vector3 startPosition, Vector3 endPosition, float scrollTime, bool localPosition = true) {
        float elapsedTime = 0;
        while (elapsedTime < scrollTime) {
            transform.position = Vector3.Lerp(startPosition, endPosition, (elapsedTime / scrollTime));
            transform.position = SetZ(startPosition.z, transform.position);
            yield return null;
            elapsedTime += Time.unscaledDeltaTime;
        }
        transform.position = endPosition;
    }

    /// <summary>
    /// Like ScrollObjectUnscaledTime, but the curve reshapes progress; curve values outside 0..1
    /// are clamped by Vector3.Lerp.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerator ScrollObjectViaCurveUnscaled(Transform transform, Vector3 startPosition, Vector3 endPosition, float scrollTime, AnimationCurve curve) {
        float elapsedTime = 0;
        while (elapsedTime < scrollTime) {
            transform.position = Vector3.Lerp(startPosition, endPosition, curve.Evaluate(elapsedTime / scrollTime));
            transform.position = SetZ(startPosition.z, transform.position);
            yield return null;
            elapsedTime += Time.unscaledDeltaTime;
        }
        transform.position = endPosition;
    }

    /// <summary>
    /// Scaled-time version without the z hold; progress stops while timeScale is 0, since deltaTime
    /// is then 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerator ScrollObjectViaCurve(Transform transform, Vector3 startPosition, Vector3 endPosition, float scrollTime, AnimationCurve curve) {
        float elapsedTime = 0;
        while (elapsedTime < scrollTime) {
            transform.position = Vector3.Lerp(startPosition, endPosition, curve.Evaluate(elapsedTime / scrollTime));
            yield return null;
            elapsedTime += Time.deltaTime;
        }
        transform.position = endPosition;
    }

    /// <summary>
    /// Reads endTransform.position every frame, so the object homes in on a moving target and
    /// finishes exactly where the target is at the end.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerator ScrollObjectViaCurve(Transform transform, Vector3 startPosition, Transform endTransform, float scrollTime, AnimationCurve curve) {
        float elapsedTime = 0;
        while (elapsedTime < scrollTime) {
            transform.position = Vector3.Lerp(startPosition, endTransform.position, curve.Evaluate(elapsedTime / scrollTime));
            yield return null;
            elapsedTime += Time.deltaTime;
        }
        transform.position = endTransform.position;
    }

    /// <summary>
    /// Same timing as ScrollObjectViaCurve, but it blends the up direction instead of the position;
    /// setting transform.up rotates the object so its up axis follows the blended vector.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerator SetObjectUpViaCurve(Transform transform, Vector3 startUp, Vector3 endUp, float scrollTime, AnimationCurve curve) {
        float elapsedTime = 0;
        while (elapsedTime < scrollTime) {
            transform.up = Vector3.Lerp(startUp, endUp, curve.Evaluate(elapsedTime / scrollTime));
            yield return null;
            elapsedTime += Time.deltaTime;
        }
        transform.up = endUp;
    }

    /// <summary>
    /// Turns an inactive object on and straight back off, so its components get their
    /// first-activation callbacks such as Awake; objects already active are left untouched.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ForceActivate(GameObject obj) {
        if (!obj.activeSelf) {
            obj.SetActive(true);
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// Sets each descendant inactive itself, not only the root, so turning the root back on leaves
    /// every child still off.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void DeactivateRecursively(GameObject obj) {
        obj.SetActive(false);
        for (int i = 0; i < obj.transform.childCount; i++) {
            DeactivateRecursively(obj.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Walks the whole hierarchy and changes only objects on originalLayer; objects on other layers
    /// keep their layer, but their children are still visited.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ReplaceLayerRecursively(GameObject obj, int originalLayer, int newLayer) {
        if (obj.layer == originalLayer) {
            obj.layer = newLayer;
        }
        for (int i = 0; i < obj.transform.childCount; i++) {
            ReplaceLayerRecursively(obj.transform.GetChild(i).gameObject, originalLayer, newLayer);
        }
    }

    /// <summary>
    /// For each object on the layer, only the first Collider found by TryGetComponent is toggled;
    /// descendants are checked whatever the parent's layer is.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void EnableCollidersOfLayer(GameObject obj, int layer, bool enabled) {
        if (obj.layer == layer) {
            obj.TryGetComponent<Collider>(out Collider col);
            if (col != null) {
                col.enabled = enabled;
            }
        }
        foreach (Transform child in obj.transform) {
            EnableCollidersOfLayer(child.gameObject, layer, enabled);
        }
    }

    /// <summary>
    /// Wraps by whole turns into [-180, 180]: 540 gives 180 and -190 gives 170, while 180 and -180
    /// are left as they are.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float NormalizeAngle(float angle) {
        while (angle > 180f) {
            angle -= 360f;
        }
        while (angle < -180f) {
            angle += 360f;
        }
        return angle;
    }
    /// <summary>
    /// Return value.x is traversal speed
    /// Return value.y is beginning velocity
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector2 GetArcVelocity(float xDistance, float maxHeight, float startingHeight, float gravity) {
        // Gets the launch speed that peaks maxHeight above the start, then the time to fall from
        // startingHeight back to height 0, and divides xDistance by that time. For example, with g
        // = 10, h = 5 and startingHeight 0, the speed is 10 and the flight time is 2, so xDistance
        // 8 gives x = 4. When no time is found the result stays 0, and x comes out infinite or
        // NaN.
        TimeToReachHeightCalculationResult result = CalculateTimeToReachHeight(GetVerticalArcVelocity(maxHeight, gravity), gravity, startingHeight, 0);

        //Maxheight = 2v^2 /gy;

        return new Vector2(xDistance / result.result, Mathf.Sqrt(2 * gravity * maxHeight));
    }

    /// <summary>
    /// Same measure as LateralDistance.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float XZDistance(Vector3 start, Vector3 end) {
        return Vector2.Distance(start.ToXZ(), end.ToXZ());
    }

    /// <summary>
    /// From v² = 2gh, so g = 10 and h = 5 give 10. Gravity is a positive magnitude here, and a
    /// negative product gives NaN from Sqrt.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float GetVerticalArcVelocity(float maxHeight, float gravity) {
        return Mathf.Sqrt(2 * gravity * maxHeight);
    }

    /// <summary>
    /// Splits the value into whole units and a two-digit remainder: 1234 gives "$12.34" and 5 gives
    /// "$0.05".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string CentsToString(int cents) {
        return "$" + (cents / 100) + "." + (cents % 100).ToString("00");
    }

    /// <summary>
    /// Projects the direction onto the horizontal plane and normalizes, so only the horizontal
    /// heading survives. For example, (3, 4, 5) becomes (3, 0, 5) / √34, and a straight vertical
    /// vector becomes zero.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 Vector3ToXZPlane(Vector3 sourceVector) {
        var distance = sourceVector.magnitude;
        var direction = sourceVector.normalized;
        var projectedDirection = Vector3.ProjectOnPlane(direction, Vector3.up);
        var result = projectedDirection * distance;
        result.Normalize();
        return result;
    }

    /// <summary>
    /// Box colliders report their world bounds center, which includes the collider's offset; every
    /// other collider, spheres included, falls back to the transform position.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 GetColliderCenter(Collider c) {
        if(c is BoxCollider) {
            BoxCollider box = (BoxCollider)c;
            Bounds b = box.bounds;
            return b.center;
        }
        else if (c is SphereCollider) {
            return c.transform.position;
        }
        return c.transform.position;
    }

    /// <summary>
    /// Casts 36 rays from position, one per 10 degrees around the circle built by DegreesToVector3,
    /// each as long as radius. A hit is allowed only when it has a rigidbody with a Stackable whose
    /// mass is at most minMass; any other hit returns false at once. True means every ray missed or
    /// hit only such light Stackables.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool LocationClear(Vector3 position, float radius, LayerMask layerMask, float minMass) {
        for (int i = 0; i < 360; i += 10) {
            Vector3 origin = DegreesToVector3(i) * radius + position;
            if (!Physics.Raycast(position, origin - position, out RaycastHit hit, Vector3.Distance(origin, position), layerMask)) {
                continue;
            }
            Stackable grav = hit.rigidbody != null ? hit.rigidbody.GetComponent<Stackable>() : null;
            if ((hit.rigidbody == null || grav == null || grav.mass > minMass)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Converts backslashes, then runs the "open" command to show a folder, or with -R to reveal a
    /// file in its folder, escaping any quotes in the path; a missing path is only logged.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OpenInMacFileBrowser(string path) {
        //Inspired by https://answers.unity.com/questions/24927/open-mac-finder-from-script.html
        string macPath = path.Replace("\\", "/");  // mac finder doesn't like backward slashes

        if (Directory.Exists(macPath) == true) {
            System.Diagnostics.Process.Start("open", "\"" + macPath.Replace("\"", "\\\"") + "\"");
        }
        else if (File.Exists(macPath) == true) {
            System.Diagnostics.Process.Start("open", "-R \"" + macPath.Replace("\"", "\\\"") + "\"");
        }
        else {
            Debug.Log(" MAC FINDER CALLED - PATH NOT FOUND:" + path);
        }
    }

    /// <summary>
    /// Runs the same existence checks, then hands the path to Application.OpenURL for both folders
    /// and files; missing paths are logged.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OpenInWinFileBrowser(string path) {
        //Inspired by https://answers.unity.com/questions/24927/open-mac-finder-from-script.html
        string macPath = path.Replace("\\", "/");  // mac finder doesn't like backward slashes

        if (Directory.Exists(macPath) == true) {
            Application.OpenURL(macPath);
        }
        else if (File.Exists(macPath) == true) {
            Application.OpenURL(macPath);
        }
        else {
            Debug.Log(" WINDOWS FILE BROWSER CALLED - PATH NOT FOUND:" + path);
        }
    }

    //Adapted from https://answers.unity.com/questions/392606/c-open-file-explorer-windows-or-macos-depending-on.html
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OpenInFileBrowser(string path) {
        // Routes macOS targets, and also iPhone and Android, to OpenInMacFileBrowser and Windows
        // targets to OpenInWinFileBrowser; any other platform throws.
        switch (Application.platform) {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.OSXServer:

                OpenInMacFileBrowser(path);
                break;

            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsServer:
                OpenInWinFileBrowser(path);
                break;

            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                OpenInMacFileBrowser(path);
                break;

            default:
                throw new Exception("UNKNOWN ENVIRONMENT - COULD NOT OPEN LOCATION");
        }
    }

    //Adapted from https://forum.unity.com/threads/conversion-of-value-from-one-range-to-another.661444/
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float RangeLerp(float min, float max, float minParam, float maxParam, float param, AnimationCurve curve = null) {
        // Maps param from [minParam, maxParam] onto [min, max], clamped at both ends by
        // InverseLerp and Lerp, with an optional curve reshaping the middle. For example, min 0,
        // max 100 and params 10 to 20 map param 15 to 0.5 and so to 50, while param 30 gives 100.
        float val = Mathf.InverseLerp(minParam, maxParam, param);
        if(curve != null) {
            val = curve.Evaluate(val);
        }
        return Mathf.Lerp(min, max, val);
    }

    /// <summary>
    /// Creates a new instance of the same runtime type and copies each public field value across by
    /// reflection. Reference-type fields end up shared with the original, and non-public fields are
    /// not copied.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ScriptableObject CopyScrob(ScriptableObject originalScrob) {
        ScriptableObject toRet = ScriptableObject.CreateInstance(originalScrob.GetType());
        System.Reflection.FieldInfo[] fieldInfos = originalScrob.GetType().GetFields();
        foreach (System.Reflection.FieldInfo info in fieldInfos) {
            info.SetValue(toRet, info.GetValue(originalScrob));
        }
        return toRet;
    }

    /// <summary>
    /// Builds nested parenthesized paths: leaf C under B under root A gives "(A/(B/C))". A null
    /// transform, or a chain of 10 or more parents, returns null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetParentName(Transform transform) {
        if (transform == null) {
            return null;
        }
        string toRet = transform.name;
        for (int i = 0; i < 10; i++) {
            if (transform.parent == null) {
                return toRet;
            }
            transform = transform.parent;
            toRet = "(" + transform.name + "/" + toRet + ")";
        }

        return null;
    }

    /// <summary>
    /// Hides obj, waits for the given number of end-of-frame points, then shows it again; with
    /// frames 0 it reappears before the method first yields. Start it from a different object,
    /// because deactivating the object that runs a coroutine stops that coroutine.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerator HideForFramesRoutine(GameObject obj, int frames) {
        obj.SetActive(false);
        int i = 0;
        while (i < frames) {
            yield return new WaitForEndOfFrame();
            i++;
        }
        obj.SetActive(true);

    }

    /// <summary>
    /// Yields once, so process runs on the frame after the coroutine starts.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerator InstantRoutine(Action process) {
        yield return null;
        process();
    }

    /// <summary>
    /// Adds straight up and down, then a grid of directions stepping both pitch and yaw by 230 /
    /// numEquatorRays degrees. Pitch runs from 180 down to just above -50, and yaw from 0 to under
    /// 360. With 23 equator rays the step is 10, which gives 23 pitches by 36 yaws plus 2, so 830
    /// vectors.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<Vector3> GetSphericalRays(int numEquatorRays) {
        List<Vector3> toRet = new List<Vector3> {Vector3.up, Vector3.down };

        float pieceAngle = 230f / numEquatorRays;
        for(float horizontalAngle = 180; horizontalAngle > -50; horizontalAngle -= pieceAngle) {
            for(float verticalAngle = 0; verticalAngle < 360; verticalAngle += pieceAngle) {
                Vector3 result = Quaternion.Euler(horizontalAngle, verticalAngle, 0) * Vector3.forward;
                toRet.Add(result);
            }
        }
        return toRet;
    }

    //USAGE NOT RECOMMENDED! Instantiate GOs as children instead.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetGlobalScale(this Transform transform, Vector3 globalScale) {
        // Resetting localScale to one first makes lossyScale equal the parents' combined scale, so
        // dividing the target by it gives the local scale that produces the target. A parent axis
        // scaled to 0 yields an infinite or NaN local scale.
        transform.localScale = Vector3.one;
        transform.localScale = new Vector3(globalScale.x / transform.lossyScale.x, globalScale.y / transform.lossyScale.y, globalScale.z / transform.lossyScale.z);
    }
    
    //Adapted from https://forum.unity.com/threads/how-do-i-find-the-shortest-distance-between-two-rotations.1153797/
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Quaternion ShortestRotation(Quaternion a, Quaternion b) {
        // q and -q describe the same rotation. When the dot product is negative, b is flipped so
        // that a * inverse(b) takes the short way round instead of going past 180 degrees.
        if (Quaternion.Dot(a, b) < 0) {
            return a * Quaternion.Inverse(Multiply(b, -1));
        }
        else return a * Quaternion.Inverse(b);
    }
    /// <summary>
    /// Scales all four components; a factor of -1 keeps the rotation but flips the hemisphere.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Quaternion Multiply(Quaternion input, float scalar) {
        return new Quaternion(input.x * scalar, input.y * scalar, input.z * scalar, input.w * scalar);
    }

    //Inspired by https://stackoverflow.com/questions/1003112/c-sharp-get-all-child-objects
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<GameObject> GetAllChildGameObjects(Transform t, List<GameObject> prevList = null) {
        // Depth-first, listing each child before its own children and leaving t itself out; every
        // recursive call appends to the same list.
        if(prevList == null) {
            prevList = new List<GameObject>();
        }
        foreach (Transform child in t) {
            prevList.Add(child.gameObject);
            Util.GetAllChildGameObjects(child, prevList);
        }
        return prevList;
    }

    /// <summary>
    /// Needs GameManager.instance to exist and be active, since the coroutine runs on it;
    /// WaitForEndOfFrame resumes after rendering of the frame in which it starts.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RunNextFrame(Action a) {
        GameManager.instance.StartCoroutine(Util.RunNextFrameRoutine(a));
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerator RunNextFrameRoutine(Action a) {
        yield return new WaitForEndOfFrame();
        a();
    }

    /// <summary>
    /// Same as RunNextFrame, with two end-of-frame waits before the action.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Runin2Frames(Action a) {
        GameManager.instance.StartCoroutine(Util.Runin2FramesRoutine(a));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerator Runin2FramesRoutine(Action a) {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        a();
    }

    /// <summary>
    /// Saves UnityEngine.Random's state, seeds it, draws one value and restores the state. The same
    /// seed therefore always returns the same point, and other users of UnityEngine.Random keep
    /// their sequence.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 RandomBetweenVectors(Vector3 vector1, Vector3 vector2, int seed) {
        UnityEngine.Random.State prevState = UnityEngine.Random.state;
        UnityEngine.Random.InitState(seed);
        Vector3 toRet = Vector3.Lerp(vector1, vector2, UnityEngine.Random.value);
        UnityEngine.Random.state = prevState;
        return toRet;
    }
    /// <summary>
    /// Outcome of CalculateTimeToReachHeight: result holds the time only when success is true, and
    /// stays 0 on failure.
    /// </summary>
    public class TimeToReachHeightCalculationResult {
        public float result;
        public bool success;
    }

    /// <summary>
    /// Values strictly inside (lowerDeadZone, upperDeadZone) snap to the nearer edge, and the
    /// midpoint goes up. For example, with min 0, max 10 and a zone of 4 to 6, a draw of 4.8
    /// returns 4 and a draw of 5 returns 6.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float RandomWithDeadZone(float min, float max, float lowerDeadZone, float upperDeadZone) {
        float result = Util.RandomRange(min, max);
        if(result > lowerDeadZone && result < upperDeadZone) {
            float mid = (lowerDeadZone + upperDeadZone) / 2f;
            if(result < mid) {
                return lowerDeadZone;
            }
            else {
                return upperDeadZone;
            }
        }
        return result;
    }

    /// <summary>
    /// UnityEngine.Random.Range excludes max for ints, and the midpoint is compared as a float, so
    /// a zone of 2 to 5 sends 3 to 2 and 4 to 5.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int RandomWithDeadZone(int min, int max, int lowerDeadZone, int upperDeadZone) {
        int result = UnityEngine.Random.Range(min, max);
        if (result > lowerDeadZone && result < upperDeadZone) {
            float mid = (lowerDeadZone + upperDeadZone) / 2f;
            if (result < mid) {
                return lowerDeadZone;
            }
            else {
                return upperDeadZone;
            }
        }
        return result;
    }

    /// <summary>
    /// Projects point onto the segment direction and clamps to [0, length]. For example, with start
    /// (0,0,0) and end (10,0,0), point (15,3,0) projects to 15, clamps to 10 and gives (10,0,0).
    /// Equal endpoints normalize to zero and return line_start.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 GetClosestPointOnFiniteLine(Vector3 point, Vector3 line_start, Vector3 line_end) {
        Vector3 line_direction = line_end - line_start;
        float line_length = line_direction.magnitude;
        line_direction.Normalize();
        float project_length = Mathf.Clamp(Vector3.Dot(point - line_start, line_direction), 0f, line_length);
        return line_start + line_direction * project_length;
    }

    /// <summary>
    /// No clamp, so the same example point gives (15,0,0), past the end.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 GetClosestPointOnInfiniteLine(Vector3 point, Vector3 line_start, Vector3 line_end) {
        Vector3 line_direction = line_end - line_start;
        line_direction.Normalize();
        float project_length = Vector3.Dot(point - line_start, line_direction);
        return line_start + line_direction * project_length;
    }

    /// <summary>
    /// Solves Δy = v t - g t²/2 for t, giving t = (v ± √(v² - 2gΔy)) / g. A target above the peak
    /// would make the root negative, so it reports failure instead. The later root is returned when
    /// positive, otherwise the earlier one; v 10 and g 10 from 0 to 0 give 1 ± 1, so 2.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TimeToReachHeightCalculationResult CalculateTimeToReachHeight(float initialVelocity, float gravityAcceleration, 
        float startingHeight, float targetHeight) {
        TimeToReachHeightCalculationResult toRet = new TimeToReachHeightCalculationResult();
        float deltaY = targetHeight - startingHeight;
        if(initialVelocity * initialVelocity < 2 * gravityAcceleration * deltaY) {
            toRet.success = false;
            return toRet;
        }
        float firstPart = initialVelocity / gravityAcceleration;
        float secondPart = Mathf.Sqrt((initialVelocity * initialVelocity - 2 * gravityAcceleration * deltaY)) / gravityAcceleration;
        float result = firstPart + secondPart;
        if (result > 0) {
            toRet.result = result;
            toRet.success = true;
            return toRet;
        }
        result = firstPart - secondPart; 
        toRet.result = result;
        toRet.success = true;
        return toRet;
    }

    // Both accepts and returns a degree [0, +inf)
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float ClampTo360(float val) {
        // Positive input loses whole turns, so 725 gives 5 and 360 gives 0; zero takes the other
        // branch and stays 0.
        if(val > 0) {
            return val - 360 * Mathf.Floor(val / 360);
        }
        else {
            return Mathf.Abs(val) % 360;
        }
    }

    /// <summary>
    /// Backing store for random. It is public, so it can also be assigned directly, and null makes
    /// the next access create a fresh generator.
    /// </summary>
    public static Random r;

    /// <summary>
    /// Logs the assembly-qualified type name, then the name, type and value of each instance field
    /// declared on that exact type, public or not; inherited and static fields are skipped.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void DebugEverything(Component o) {
        UnityEngine.Debug.Log(o.GetType().AssemblyQualifiedName);
        foreach (var x in o.GetType().GetFields(System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.DeclaredOnly 
            | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public
            | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance)) {
            if (!x.IsStatic) {
                UnityEngine.Debug.Log($"{x.Name} : {x.FieldType} : {x.GetValue(o)}");
            }
        };
    }
}
