/*
 * Saves and restores token positions in GameData.xml under Application.persistentDataPath.
 * WriteToXml reads each token's PlayerBoardTileNo through the PlayerManager on this object and
 * rewrites the file. LoadFromXml reads it back and hands each token to PlayerManager.OnResumeGame.
 * ResetXml empties the saved data. Each method writes a minimal document when the file is missing.
 */
using UnityEngine;
using System.Xml;
using System.IO;

public class XMLReader : MonoBehaviour
{
    public TextAsset _goGameDataxml;

    void Start()
    {
    }

    public void ResetXml()
    {
        string filePath = Application.persistentDataPath + "/GameData.xml";   // name of file

        XmlDocument xmlDoc = new XmlDocument(); // xmlDoc is the new xml document.
        // A null XmlResolver stops Load from fetching external resources, such as DTDs, that the
        // file refers to.
        xmlDoc.XmlResolver = null;

        if (File.Exists(filePath))
        {  
            Debug.Log("==WriteToXml== 1");
            xmlDoc.Load(filePath);
            XmlElement elmRoot = xmlDoc.DocumentElement;
            // RemoveAll drops the root's children and attributes. A fresh, empty GameData element
            // is then appended under the root, so no Player elements remain.
            elmRoot.RemoveAll();
            XmlElement gamedata = xmlDoc.CreateElement("GameData");
            elmRoot.AppendChild(gamedata);
            xmlDoc.Save(filePath);
        }
        else
        {
            StreamWriter sw = File.CreateText(filePath);
            sw.WriteLine("<GameData> </GameData>");
            sw.Close();
        }
    }

    public void WriteToXml()
    {
        Debug.Log("==WriteToXml== ");
        string filePath = Application.persistentDataPath + "/GameData.xml";   // name of file
        XmlDocument xmlDoc = new XmlDocument(); // xmlDoc is the new xml document.
        xmlDoc.XmlResolver = null;

        // A missing file is first created empty, so the first save stores the board too.
        if (!File.Exists(filePath))
        {
            StreamWriter sw = File.CreateText(filePath);
            sw.WriteLine("<GameData> </GameData>");
            sw.Close();
        }
        Debug.Log("==WriteToXml== 1");
        xmlDoc.Load(filePath);
        XmlElement elmRoot = xmlDoc.DocumentElement;
        elmRoot.RemoveAll();
        XmlElement gamedata = xmlDoc.CreateElement("GameData");
        // All four players are written, with their one-based number in Color. GetPlayer must
        // therefore return a player for indices 0 to 3.
        for (int iPlayerNo = 0; iPlayerNo < 4; iPlayerNo++)
        {
            XmlElement playerelm = xmlDoc.CreateElement("Player");
            playerelm.SetAttribute("Color", (iPlayerNo + 1).ToString());
            for (int iTokenNo = 0; iTokenNo < 4; iTokenNo++)
            {
                int iTileNo = gameObject.GetComponent<PlayerManager>().GetPlayer(iPlayerNo).GetComponent<Player>().GetToken(iTokenNo).GetComponent<Token>().PlayerBoardTileNo;
                // Tokens at -1 are not written, so a player with none moved is saved as an empty
                // Player element. No OnResumeGame call is made for those tokens on load.
                if (iTileNo >= 0)
                {
                    XmlElement tokenelm = xmlDoc.CreateElement("Token");
                    tokenelm.SetAttribute("TokenNo", iTokenNo.ToString());
                    tokenelm.SetAttribute("TileOfPlayer", iTileNo.ToString());
                    playerelm.AppendChild(tokenelm);
                }
            }
            gamedata.AppendChild(playerelm);
        }
        elmRoot.AppendChild(gamedata);
        xmlDoc.Save(filePath);
    }

    public void LoadFromXml()
    {
        string filePath = Application.persistentDataPath + "/GameData.xml";
        Debug.Log(filePath);
        XmlDocument xmlDoc = new XmlDocument(); // xmlDoc is the new xml document.
        xmlDoc.XmlResolver = null;

        if (File.Exists(filePath))
        {
            
            xmlDoc.Load(filePath);
            // GetElementsByTagName searches the whole document, so Player elements are found at
            // any nesting depth.
            XmlNodeList PlayerList = xmlDoc.GetElementsByTagName("Player");
            
            foreach (XmlNode playerinfo in PlayerList)
            {
                // int.Parse throws on non-numeric text, and a missing attribute makes the indexer
                // return null. Either way, loading stops partway with an exception.
                int iPlayerNo = int.Parse(playerinfo.Attributes["Color"].Value);
                
                XmlNodeList TokenList = playerinfo.ChildNodes;
                
                foreach (XmlNode tokeninfo in TokenList)
                {
                    if (tokeninfo.Name == "Token")
                    {
                        int iTileNo = int.Parse(tokeninfo.Attributes["TileOfPlayer"].Value);
                        int iTokenNo = int.Parse(tokeninfo.Attributes["TokenNo"].Value);
                        Debug.Log(iPlayerNo +" ==> "+ iTileNo);
                        // Color holds the player index plus one, so Color 2 passes player 2 for
                        // index 1.
                        gameObject.GetComponent<PlayerManager>().OnResumeGame(iPlayerNo, iTokenNo, iTileNo);
                    }
                }
            }
        }
        else
        {
            // With no save file there is nothing to restore, and an empty document is created for
            // later calls.
            StreamWriter sw = File.CreateText(filePath);
            sw.WriteLine("<GameData> </GameData>");
            sw.Close();
        }
    }
}
