/*
 * Loads the torture action tables in Awake from the Resources text assets "TortureActions" and
 * "TortureActionsHelper". Each asset is parsed with FullSerializer into Actions and ActionsHelper.
 * The file helpers read and write JSON at a given path with the same serializer instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using FullSerializer;

namespace MellaVia.Engine

{
    public class GameConfiguration : MonoBehaviour
    {
        public List<TortureChamberManager.Action> Actions;
        public List<TortureChamberManager.ActionHelper> ActionsHelper;
        private string path;
        private fsSerializer serializer = new fsSerializer();
        private void Awake()
        {
            path = Application.persistentDataPath + "/";

           
            LoadGameConfigurationAtRuntime();
        }
        public void LoadGameConfigurationAtRuntime()
        {
            var textJSON = Resources.Load<TextAsset>("TortureActions");           
            var load1 = LoadJSONString<List<TortureChamberManager.Action>>(textJSON.text);

            // A list is replaced only when deserialization gives a non-null result. Otherwise the
            // list assigned in the inspector stays.
            if (load1 != null)
            {
                Actions = load1;
            }

            var textJSON2 = Resources.Load<TextAsset>("TortureActionsHelper");        
            var load2 = LoadJSONString<List<TortureChamberManager.ActionHelper>>(textJSON2.text);

            if (load2 != null)
            {
                ActionsHelper = load2;
            }


        }

        private T LoadJSONString<T>(string json) where T : class
        {
            fsData data = fsJsonParser.Parse(json);
            object deserialized = null;
            // AssertSuccessWithoutWarnings throws when the fsResult reports a failure or any
            // warning. A partial parse therefore stops loading instead of being used.
            serializer.TryDeserialize(data, typeof(T), ref deserialized).AssertSuccessWithoutWarnings();

            // The "as" cast gives null when the result is not a T. The null check in the caller
            // then keeps the old list.
            return deserialized as T;
        }


        private T LoadJSONFile<T>(string path) where T : class
        {
            // A missing file returns null instead of throwing.
            if (File.Exists(path))
            {
                StreamReader fileReader = new StreamReader(path);

                string data = fileReader.ReadToEnd();
                fsData fsdata = fsJsonParser.Parse(data);
                object deserialized = null;                
                serializer.TryDeserialize(fsdata, typeof(T), ref deserialized).AssertSuccessWithoutWarnings();

                fileReader.Close();
                return deserialized as T;
            }

            return null;
        }
        private void SaveJSONFile<T>(string path, T data) where T : class
        {

            fsData serializedData;
            fsResult result = serializer.TrySerialize<T>(data, out serializedData);
            result.AssertSuccessWithoutWarnings();

            // The StreamWriter overwrites any existing file at path. The file then holds the
            // pretty-printed JSON.
            StreamWriter fileWriter = new StreamWriter(path);

            fileWriter.WriteLine(fsJsonPrinter.PrettyJson(serializedData));

            fileWriter.Close();
        }
    }
}
