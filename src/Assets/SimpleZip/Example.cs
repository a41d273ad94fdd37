/*
 * Round-trips a sample string through Zip on start. The sentence is repeated five times,
 * compressed to a string and decompressed again, and all three versions are shown in the Text
 * component. If an exception occurs, its text is shown there instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Assets.SimpleZip
{
    public class Example : MonoBehaviour
    {
        public Text Text;
    
        public void Start()
        {
            try
            {
                string testString = @"El perro de San Roque no tiene rabo porque Ramón Rodríguez se lo ha robado.";
                testString = testString + testString + testString + testString + testString;
                string compressedString = Zip.CompressToString(testString);
                string decompressedString = Zip.Decompress(compressedString);

                Text.text = String.Format("Plain text: {0}\n\nCompressed: {1}\n\nDecompressed: {2}", testString, compressedString, decompressedString);
            }
            catch (Exception ex)
            {
                Text.text = ex.ToString();
            }
        }
    }
}
