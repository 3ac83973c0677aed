/*
 * Data contracts for saving an editor layout and its related records. LayoutData holds lists of
 * arrows, pictures and topics. Each of these carries a zOrder that GraphicsManager.LayoutInit uses
 * as its index in the drawing list. EditorSQLData and AnswerResult hold per-editor records:
 * picture file names, topic numbers with correct answers and scores, and submitted answers keyed
 * by topic number.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ClothingThemeEditor
{
    /// <summary>
    /// Integer point used inside the contracts; both members are IsRequired, so reading a point
    /// that lacks X or Y throws.
    /// </summary>
    [DataContract]
    public class CustomPt
    {
        /// <summary>
        /// DataContractSerializer creates instances without running constructors, so this
        /// constructor only serves code that builds points directly.
        /// </summary>
        public CustomPt(int nX, int nY)
        {
            X = nX;
            Y = nY;
        }
        
        [DataMember(Order = 0, IsRequired = true)]
        public int X { get; set; }

        [DataMember(Order = 1, IsRequired = true)]
        public int Y { get; set; }
    }

    /// <summary>
    /// An arrow is stored as its two end points plus its slot in the drawing list.
    /// </summary>
    [DataContract]
    public class ArrowData
    {
        [DataMember(Order = 0, IsRequired = true)]
        public int zOrder { get; set; }            
          
        [DataMember(Order = 1, IsRequired = true)]
        public CustomPt startPt { get; set; }        
 
        [DataMember(Order = 2, IsRequired = true)]
        public CustomPt endPt { get; set; }        
    }

    [DataContract]
    public class PictureData
    {
        /// <summary>
        /// file and Image carry no DataMember, so they are never serialized; LayoutInit sets file
        /// to the local model path followed by fileName once the download succeeds.
        /// </summary>
        public string file;

        public System.Drawing.Image Image;

        [DataMember(Order = 0, IsRequired = true)]
        public int zOrder { get; set; }

        [DataMember(Order = 1, IsRequired = true)]
        public string fileName { get; set; }

        [DataMember(Order = 2, IsRequired = true)]
        public CustomPt leftTopPt { get; set; }
        
        [DataMember(Order = 3, IsRequired = true)]
        public int Width { get; set; }
        
        [DataMember(Order = 4, IsRequired = true)]
        public int Height { get; set; }
    }

    [DataContract]
    public class TopicData
    {
         
        [DataMember(Order = 0, IsRequired = true)]
        public int zOrder { get; set; }

        /// <summary>
        /// LayoutInit makes the next new topic number one above the largest number stored here.
        /// </summary>
        [DataMember(Order = 1, IsRequired = true)]
        public uint number { get; set; }

        [DataMember(Order = 2, IsRequired = true)]
        public string description { get; set; }

        [DataMember(Order = 3, IsRequired = true)]
        public int score { get; set; }
        
        [DataMember(Order = 4, IsRequired = true)]
        public string CorrectAnswer { get; set; }
        
        [DataMember(Order = 5, IsRequired = true)]
        public CustomPt leftTopPt { get; set; }
        
        /// <summary>
        /// Answer choices offered for the topic.
        /// </summary>
        [DataMember(Order = 6, IsRequired = true)]
        public List<string> answerList { get; set; }
    }

    [DataContract]
    public class LayoutData
    {
        /// <summary>
        /// New layouts start with empty lists. On deserialization this constructor does not run, so
        /// a list member missing from the data (these are not IsRequired) stays null.
        /// </summary>
        public LayoutData()
        {
            arrowArray = new List<ArrowData>();
            pictureArray = new List<PictureData>();
            topicArray = new List<TopicData>();
        }

        [DataMember(Order = 0)]
        public List<ArrowData> arrowArray { get; set; }        
                
        [DataMember(Order = 1)]
        public List<PictureData> pictureArray { get; set; }
           
        [DataMember(Order = 2)]
        public List<TopicData> topicArray { get; set; }       
    }

    /// <summary>
    /// Only the picture's file name is kept in this record.
    /// </summary>
    [DataContract]
    public class PictureSqlData
    {
        [DataMember(Order = 0, IsRequired = true)]
        public string fileName { get; set; }        
    }

    [DataContract]
    public class TopicSqlData
    {
        [DataMember(Order = 0, IsRequired = true)]
        public uint number { get; set; }

        [DataMember(Order = 1, IsRequired = true)]
        public string correctAnswer { get; set; }

        [DataMember(Order = 2, IsRequired = true)]
        public int score { get; set; }
    }

    /// <summary>
    /// Per-editor record naming its layout file, with picture file names and topic answer keys.
    /// </summary>
    [DataContract]
    public class EditorSQLData
    {
        public EditorSQLData()
        {
            pictureArray = new List<PictureSqlData>();
            topicArray = new List<TopicSqlData>();
        }

        [DataMember(Order = 0, IsRequired = true)]
        public uint editorNumber { get; set; }

        [DataMember(Order = 1, IsRequired = true)]
        public string layoutFile { get; set; }
        
        [DataMember(Order = 2)]
        public List<PictureSqlData> pictureArray { get; set; }
        
        [DataMember(Order = 3)]
        public List<TopicSqlData> topicArray { get; set; }
    }

    /// <summary>
    /// One submitted answer, matched to a topic by number.
    /// </summary>
    [DataContract]
    public class AnswerData
    {
        [DataMember(Order = 0, IsRequired = true)]
        public uint number { get; set; }

        [DataMember(Order = 1, IsRequired = true)]
        public string answer { get; set; }
    }

    [DataContract]
    public class AnswerResult
    {
        public AnswerResult()
        {
            AnswerArray = new List<AnswerData>();
        }

        [DataMember(Order = 0, IsRequired = true)]
        public uint editorNumber { get; set; }

        [DataMember(Order = 1)]
        public List<AnswerData> AnswerArray { get; set; }
    }
}
