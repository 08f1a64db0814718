/*
 * Creates an empty component container on construction and keeps it in a private field.
 */
namespace Components
{
    internal class ComponentHost
    {
        private System.ComponentModel.IContainer components;

        public ComponentHost()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
