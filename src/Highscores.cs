using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace telronix
{
	/// <summary>
	/// This class represents the actual highscore table.
	/// </summary>
    [Serializable]
    [XmlRoot("highscores")]
    public class Highscores
    {
    	/// <summary>
    	/// The maximum number of high scores
    	/// that the table will hold.
    	/// </summary>
    	public const int MaxHighScores = 10;
    
		/// <summary>
		/// Takes two scoreinstances and compares their score.
		/// To be used in List Sort.
		/// </summary>
		/// <param name="x">ScoreInstance of index x</param>
		/// <param name="y">ScoreInstance of index y</param>
		/// <returns>-1 if x>y, 0 if x=y, 1 if x<y</returns>
		public static int CompareScores(ScoreInstance x, ScoreInstance y)
		{
			// Sorts highest first. List.Sort is not stable, so equal scores may swap places.
			if (x.Score > y.Score)
				return -1;
			if (x.Score < y.Score)
				return 1;
			return 0;
		}
		
		/// <summary>
		/// The Table variable is used to store the highscores
		/// to the XML file. It is a list with initial room for the maximum
		/// number of high scores.
		/// </summary>
		public List<ScoreInstance> Table = new List<ScoreInstance>(MaxHighScores);

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor.
        /// </summary>
        public Highscores()
	    {
	    }
        
        [Serializable]
	    public struct ScoreInstance
	    {
	        public int Score;
	        public string Name;
        }
    }
    
    /// <summary>
	/// This class handles the actual high scores for the game, including file 
	/// access operations.
	/// </summary>
	public class HighscoreTable
	{
		/// <summary>
		/// The file path fragment used to build the full path to the xml file.
		/// </summary>
		private static readonly string FilePathFragment = Path.DirectorySeparatorChar + "esetgame";

		/// <summary>
		/// The filename fragment used to build the full filename for the xml file.
		/// </summary>
		private static readonly string FileNameFragment = Path.DirectorySeparatorChar + "highscores.xml";

		/// <summary>
		/// The hiscores instance
		/// </summary>
		public Highscores hiscores;

		/// <summary>
		/// Loads the table from disk, or starts an empty one
		/// </summary>
		public HighscoreTable()
		{
		    // Any failure, such as a missing or unreadable file or bad XML, leaves an empty table
		    // instead of throwing.
		    try
		    {
                //Get the path of where the application data should be
                string path = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create) + FilePathFragment;
    
                //Create the directory in case it doesn't exist
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
    
                FileInfo file = new FileInfo(path + FileNameFragment);
    
                //load if the file exists
                if (file.Exists)
                {
                    using (FileStream reader = new FileStream(file.FullName, FileMode.Open))
                    {
                        XmlReaderSettings settings = new XmlReaderSettings();
                        // The reader rejects DTDs and resolves no external resources.
                        settings.DtdProcessing = DtdProcessing.Prohibit;
                        settings.XmlResolver = null;
                        XmlSerializer xml = new XmlSerializer(typeof(Highscores));
                        using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                        {
                            hiscores = (Highscores)xml.Deserialize(xmlReader);
                        }
                        reader.Close();
                    }
                }
                else
                {
                    hiscores = new Highscores();
                }
            }
            catch
            {
                hiscores = new Highscores();
            }
		}

		public void Sort()
		{
            hiscores.Table.Sort(Highscores.CompareScores);
		}
		
		/// <summary>
		/// Tells if the new highscore fits in the table or not.
		/// </summary>
		/// <param name="score">the score to check</param>
		/// <returns>bool, if it fits or not</returns>
		public bool HighEnough(int score)
		{
            Sort();
            // While the table has fewer than 10 entries, any score fits, including zero.
            if (hiscores.Table.Count < Highscores.MaxHighScores)
                return true;

            int i = 0;

            // Counts the entries scoring at least as much. A full table accepts only a score above
            // its lowest: with a lowest of 500, 500 fails and 501 fits.
            while (i < hiscores.Table.Count && score <= hiscores.Table[i].Score)
                i++;


            return (i > Highscores.MaxHighScores ? false : i != hiscores.Table.Count);
		}

        /// <summary>
        /// Add high score to the table.
        /// </summary>
        /// <param name="score">the score to add</param>
        /// <param name="name">the name to associate with it</param>
        public void NewHighScore(int score,string name)
        {
            Highscores.ScoreInstance si;
            si.Name = name;
            si.Score = score;

            // Add, sort, then trim from the end, so only the top 10 remain. With 11 entries, the
            // one at index 10 is removed.
            hiscores.Table.Add(si);
            Sort();

            int i = hiscores.Table.Count;
            while (i > Highscores.MaxHighScores)
                hiscores.Table.RemoveAt(--i);

            // Every new entry rewrites the whole file.
            Save();
        }

        public void ClearSave()
        {
            hiscores.Table.Clear();

            Save();
        }
        
        public void Save()
        {
            // Write errors are swallowed. The table in memory stays as it is even if saving fails.
            try{
                //Get the path of where the application data should be
                string path = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create) + FilePathFragment;
	
	            //Create the directory in case it doesn't exist
	            if (!Directory.Exists(path))
		            Directory.CreateDirectory(path);
	
	            FileInfo file = new FileInfo(path + FileNameFragment);
	
                //Save the file
                XmlSerializer xml = new XmlSerializer(typeof(Highscores));
                using (StreamWriter writer = new StreamWriter(file.FullName))
                {
                    xml.Serialize(writer, hiscores);
                    writer.Close();
                }
            }catch
            {
            }
        }
	}
}
