/*
 * Creates one MainViewModel when the locator is constructed and exposes it through Main.
 */
using AutoServicio.ViewModels;

namespace AutoServicio.Infrastructure
{
    public class InstanceLocator
    {
        public MainViewModel Main { get; set; }

        public InstanceLocator()
        {
            Main = new MainViewModel();
        }
    }
}
