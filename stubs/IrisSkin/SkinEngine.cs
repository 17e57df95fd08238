/*
 * Stand-in for the commercial IrisSkin skin renderer, which no package registry serves. It keeps
 * the skin file it is given and paints nothing, so the window keeps the system look.
 */
using System.ComponentModel;

namespace Sunisoft.IrisSkin
{
    public class SkinEngine : Component
    {
        private string skinFile;

        public SkinEngine()
        {
        }

        public SkinEngine(Component owner)
        {
        }

        /// <summary>
        /// The .ssk file that the real renderer would load.
        /// </summary>
        public string SkinFile
        {
            get { return skinFile; }
            set { skinFile = value; }
        }
    }
}
