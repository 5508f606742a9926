/*
 * Declares an empty MonoBehaviour and JSON_ROOT, a container whose fields each hold one table as a
 * jagged array of string rows, ready for a JSON reader to fill.
 */
using UnityEngine;

namespace DorteRia.ProtobufMaker
{
    public class ProtobufMaker : MonoBehaviour
    {

    }

    public class JSON_ROOT
    {
        public string[][] BUBBLEINFO;
        public string[][] COINPRICEINFO;
        public string[][] CREDITPRICEINFO;
        public string[][] GAMEINFO;
        public string[][] ITEMINFO;
        public string[][] LIFEPRICEINFO;
        public string[][] OPTIONINFO;
        public string[][] TBOXINFO;
        public string[][] TUTORIALINFO;
        public string[][] GAMETEXTINFO;
    }
}
