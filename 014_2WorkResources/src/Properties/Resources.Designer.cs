namespace _2WorkResources.Properties {
    using System;
    using System.Resources;

    /// <summary>Accessor of the resources in Resources.resx, as the resource generator writes it.</summary>
    internal class Resources {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager {
            get {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("_2WorkResources.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }
    }
}
