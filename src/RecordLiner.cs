/*
 * Places a marker at the stored best-score height when that score is positive. The main line sits
 * at that y, the label texts half a unit below it, and the record texts half a unit above it,
 * showing the score in meters. When StageData is missing or there is no best score, the whole
 * marker is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordLiner : MonoBehaviour
{
    public GameObject objAll;

    public GameObject objMainLine;

    public GameObject[] objTexts;

    public GameObject[] objRecords;


    // Use this for initialization
    void Start()
    {
        if (StageData.instance != null)
        {
            if (StageData.instance.BESTSCORE > 0)
            {
                objAll.SetActive(true);

                //HighScore 표시.
                Vector3 linerPos = objMainLine.transform.position;

                // One score unit is used as one world unit on y, so the line lands at the height
                // the score names.
                linerPos.y = StageData.instance.BESTSCORE;

                objMainLine.transform.position = linerPos;

                for (int i = 0; i < objTexts.Length; ++i)
                {
                    linerPos = objTexts[i].transform.position;

                    linerPos.y = StageData.instance.BESTSCORE - 0.5f ;

                    objTexts[i].transform.position = linerPos;
                }

                for(int i = 0; i < objRecords.Length; ++i)
                {
                    linerPos = objRecords[i].transform.position;

                    linerPos.y = StageData.instance.BESTSCORE + 0.5f;

                    objRecords[i].transform.position = linerPos;
                    // Example: a best score of 320 puts the line at y 320, the labels at 319.5 and
                    // the records at 320.5, reading "320 m".
                    objRecords[i].GetComponent<TextMesh>().text = StageData.instance.BESTSCORE.ToString() + " m";
                }
            }
            else
            {
                objAll.SetActive(false);
            }

        }
        else
        {
            objAll.SetActive(false);
        }
    }
}
