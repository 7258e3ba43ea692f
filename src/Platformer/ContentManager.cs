using System;
using System.IO;
using UnityEngine;
using System.Linq;

namespace Platformer
{
    /// <summary>
    /// This class is used to get Assets from inside the application and not from outside the Application as WWW is used for. 
    /// These assets have to be placed in the Resource folder.
    /// </summary>
    public class ContentManager
    {
        
        public ContentManager(IServiceProvider serviceProvider, string p)
        {
            this.serviceProvider = serviceProvider;
            this.p = p;
        }

        /// <summary>
        /// To use asset need to access via Content variable
        /// Variable asset = Contentment.Load("Asset")  For Assets file located in Assets/Content/Asset
        /// </summary>
        /// <param name="asset"></param>
        /// <returns></returns>
        public Texture2D Load(string asset)
        {
            asset = Path.Combine("Content", asset);
            asset = asset.Replace("\\", "/");

            return LoadTexture2D(asset);
        }

        private Texture2D LoadTexture2D(string asset)
        {
            return (Texture2D)Resources.Load(asset);
        }


        internal void Unload()
        {

        }
        public string RootDirectory
        {
            get;
            set;
        }


        private IServiceProvider serviceProvider;
        private string p;
    }
}
