using System.Collections.Generic;
using System.Runtime.Serialization;
using ClothingSplice.Draw;
using System.Runtime.Serialization.Json;

namespace ClothingSplice
{
    /// <summary>
    /// Describes the project's resource structure.
    /// </summary>
    [DataContract]
    public class ResDataNode
    {
        /// <summary>
        /// Folder name; required, so reading data without it fails.
        /// </summary>
        [DataMember(Order = 0, IsRequired = true)]
        public string name { get; set; }

        /// <summary>
        /// Child folders, making a tree; may be absent.
        /// </summary>
        [DataMember(Order = 1)]
        public ResDataNode[] childs { get; set; } //子文件夹
        /// <summary>
        /// Picture files stored directly in this folder.
        /// </summary>
        [DataMember(Order = 2)]
        public List<FileDataNode> picArray { get; set; }  //保存的图片FileDataNode集合
    }

    /// <summary>
    /// Describes a file node.
    /// </summary>
    [DataContract]
    public class FileDataNode
    {
        [DataMember(Order = 1, IsRequired = true)]
        public string fileName { get; set; } //文件名，即for example, "xxxxxxx.png"
    }

    /// <summary>
    /// Format of a picture, used to describe a layer.
    /// </summary>
    [DataContract]
    public class GraphicsData
    {
        /// <summary>
        /// Describes one layer; every member is required on read.
        /// </summary>
        [DataMember(Order = 1, IsRequired = true)]
        public string srcFile { get; set; }
        [DataMember(Order = 2, IsRequired = true)]
        public string renderFile { get; set; }
        /// <summary>
        /// Layer order of the picture in the project.
        /// </summary>
        [DataMember(Order = 3, IsRequired = true)]
        public int layer { get; set; }
        [DataMember(Order = 4, IsRequired = true)]
        public float angle { get; set; }
        /// <summary>
        /// Placement rectangle stored as text rather than as numbers.
        /// </summary>
        [DataMember(Order = 5, IsRequired = true)]
        public string rect { get; set; }
    }

    /// <summary>
    /// Used to describe a project info.
    /// </summary>
    public class ProjectData
    {
        [DataMember(Order = 1, IsRequired = true)]
        public string projectImgFile;
        [DataMember(Order = 2, IsRequired = true)]
        public List<GraphicsData> graphicsList;

        /// <summary>
        /// Starts with an empty list so adding layers never needs a null check.
        /// </summary>
        public ProjectData()
        {
            graphicsList = new List<GraphicsData>();
        }
    }
}
