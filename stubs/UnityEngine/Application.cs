// Stand-in for Unity's Application, Debug, JsonUtility and audio; JsonUtility hands on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Application
    {
        private static string _persistentDataPath;

        static Application()
        {
            persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TanksMP");
        }

        /// <summary>
        /// Settable by the host; the folder exists once it is set.
        /// </summary>
        public static string persistentDataPath
        {
            get { return _persistentDataPath; }
            // Unity's persistentDataPath has no setter; this stub adds one that creates the folder
            // first.
            set
            {
                Directory.CreateDirectory(value);
                _persistentDataPath = value;
            }
        }

        /// <summary>
        /// Unity's player closes after a quit, but here the call returns and the program keeps
        /// running.
        /// </summary>
        public static void Quit()
        {
            EngineLoop.SendToAll("OnApplicationQuit");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    /// <summary>
    /// Unity's rules: public and [SerializeField] fields, no properties; an overwrite replaces
    /// lists and arrays.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            return JsonConvert.SerializeObject(obj, Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
            (objectToOverwrite as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        /// <summary>
        /// Unity also skips fields whose class lacks [Serializable]; this stub has no such check.
        /// </summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)) && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                        yield return field;
                }
            }
        }

        private class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                // Like Unity, fill an object that has no parameterless constructor without calling one.
                var contract = base.CreateObjectContract(objectType);
                if (contract.DefaultCreator == null)
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                return contract;
            }
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// No sound is made: the source only keeps its playing state.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        /// <summary>
        /// The delay is ignored, and isPlaying stays true until Stop, whereas in Unity it turns
        /// false when a non-looping clip ends.
        /// </summary>
        public void PlayDelayed(float delay)
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
