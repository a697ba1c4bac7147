/*
 * Saves and loads ProgressData as AES-CBC encrypted JSON in one file. Save writes a fresh IV
 * followed by the ciphertext. Load takes the first 16 bytes as the IV, decrypts the rest and
 * overwrites the given object in place. If there is no file, the data is left untouched.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Keeps the progress as JsonUtility JSON, encrypted with AES, in a file in
    /// Application.persistentDataPath. The file starts with the 16-byte IV of its save.
    /// </summary>
    public class EncryptedJsonSaver : IDataSaver
    {
        private const string FileName = "progress.dat";
        private static readonly byte[] Key = Encoding.UTF8.GetBytes("TanksMP:progress/AES-256 key 201");

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        public void Save(ProgressData data)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                var json = Encoding.UTF8.GetBytes(JsonUtility.ToJson(data));
                // Aes.Create makes a random IV for each save, so two saves of the same data give
                // different files; EncryptCbc pads with PKCS7 by default.
                File.WriteAllBytes(FilePath, aes.IV.Concat(aes.EncryptCbc(json, aes.IV)).ToArray());
            }
        }

        public void Load(ProgressData data)
        {
            if (!File.Exists(FilePath))
            {
                return;
            }

            var bytes = File.ReadAllBytes(FilePath);
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                // A file shorter than 16 bytes makes AsSpan throw before anything is decrypted.
                var json = aes.DecryptCbc(bytes.AsSpan(16), bytes.AsSpan(0, 16));
                // Because this overwrites, any field missing from the JSON keeps its current
                // value.
                JsonUtility.FromJsonOverwrite(Encoding.UTF8.GetString(json), data);
            }
        }
    }
}
