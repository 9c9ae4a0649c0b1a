using UnityEngine;

namespace Station{
    namespace Utility{
        public class StringFunctions : MonoBehaviour {
            /// <summary>
            /// Removes '\n' newline characters from the front or back of a string.
            /// </summary>
            /// <param name="x">X.</param>
            public static string CleanString(string x){
                // Null and empty input come back unchanged.
                if (string.IsNullOrEmpty(x)){
                    return x;
                }
                // At most one newline is removed from each end; the length check stops a single
                // "\n" from being counted as both ends.
                if (x.Length > 1 && x[0] == '\n' && x[x.Length-1] == '\n'){
                    return x.Substring(1, x.Length-2);
                }
                if (x[0] == '\n'){
                    return x.Substring(1);
                }
                if (x[x.Length-1] == '\n'){
                    return x.Substring(0, x.Length-1);
                }
                return x;
            }
        }
    }

}
