// Stand-in for the engine's asset bundles: a bundle is a zip archive. ".png"/".jpg" entries are
// textures; ".mat" entries are materials, one "property value" a line (shader <name>; one number a
// float; three or four numbers a colour; <prop>_ST x y a texture scale; otherwise the path of a
// texture in the same bundle); ".prefab" entries are objects whose lines name their child parts,
// "<name>;px py pz;sx sy sz;<material path>", each a cube part (MeshFilter, MeshRenderer, BoxCollider).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            var bundle = new AssetBundle();
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using (var s = e.Open())
                        using (var ms = new MemoryStream())
                        {
                            s.CopyTo(ms);
                            bundle.entries[e.FullName.ToLowerInvariant()] = ms.ToArray();
                        }
                    }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to read data for the AssetBundle.");
                return null;
            }
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            // The bundle is read inside this call, and the request comes back with it already set.
            // In Unity the load runs over later frames, and assetBundle is ready only once the
            // request is done.
            return new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary) };
        }

        public string[] GetAllAssetNames() { return entries.Keys.ToArray(); }

        string Resolve(string name)
        {
            string lower = name.ToLowerInvariant();
            if (entries.ContainsKey(lower)) return lower;
            return entries.Keys.FirstOrDefault(k => Path.GetFileNameWithoutExtension(k) == lower)
                ?? entries.Keys.FirstOrDefault(k => Path.GetFileName(k) == lower);
        }

        public bool Contains(string name) { return Resolve(name) != null; }
        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public Object LoadAsset(string name, Type type)
        {
            string path = Resolve(name);
            if (path == null) return null;
            Object asset;
            if (!loaded.TryGetValue(path, out asset))
            {
                asset = Read(path);
                if (asset != null) asset.name = Path.GetFileNameWithoutExtension(path);
                loaded[path] = asset;
            }
            return asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in loaded.Values) if (o != null) Host.DestroyNow(o);
            entries.Clear();
            loaded.Clear();
            destroyed = true;
        }

        Object Read(string path)
        {
            string ext = Path.GetExtension(path);
            if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
            {
                var tex = new Texture2D(2, 2);
                return tex.LoadImage(entries[path]) ? tex : null;
            }
            if (ext == ".mat") return ReadMaterial(Text(path));
            if (ext == ".prefab") return Host.CreateAsset(() => ReadPrefab(path));
            return null;
        }

        string Text(string path) { return Encoding.UTF8.GetString(entries[path]); }

        Material ReadMaterial(string text)
        {
            var m = new Material(Shader.Find("Standard"));
            foreach (string raw in text.Split('\n'))
            {
                string[] parts = raw.Trim().Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2) continue;
                string prop = parts[0], value = parts[1].Trim();
                if (prop == "shader") { m.shader = Shader.Find(value); continue; }
                float[] numbers = Numbers(value);
                if (numbers == null) m.SetTexture(prop, LoadAsset(value, typeof(Texture)) as Texture);
                else if (prop.EndsWith("_ST") && numbers.Length == 2) m.SetTextureScale(prop.Substring(0, prop.Length - 3), new Vector2(numbers[0], numbers[1]));
                else if (numbers.Length == 1) m.SetFloat(prop, numbers[0]);
                else if (numbers.Length >= 3) m.SetColor(prop, new Color(numbers[0], numbers[1], numbers[2], numbers.Length > 3 ? numbers[3] : 1f));
            }
            return m;
        }

        static float[] Numbers(string value)
        {
            string[] words = value.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            var result = new float[words.Length];
            for (int i = 0; i < words.Length; i++)
                if (!float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out result[i])) return null;
            return result;
        }

        GameObject ReadPrefab(string path)
        {
            var root = new GameObject(Path.GetFileNameWithoutExtension(path));
            foreach (string raw in Text(path).Split('\n'))
            {
                string[] fields = raw.TrimEnd('\r').Split(';');
                if (fields[0].Trim().Length == 0) continue;
                GameObject part = GameObject.CreatePrimitive(PrimitiveType.Cube);
                part.name = fields[0].Trim();
                part.transform.SetParent(root.transform, false);
                float[] pos = fields.Length > 1 ? Numbers(fields[1]) : null;
                float[] size = fields.Length > 2 ? Numbers(fields[2]) : null;
                if (pos != null && pos.Length == 3) part.transform.localPosition = new Vector3(pos[0], pos[1], pos[2]);
                if (size != null && size.Length == 3) part.transform.localScale = new Vector3(size[0], size[1], size[2]);
                if (fields.Length > 3 && fields[3].Trim().Length > 0)
                    part.GetComponent<Renderer>().sharedMaterial = LoadAsset(fields[3].Trim(), typeof(Material)) as Material;
            }
            return root;
        }
    }
}
