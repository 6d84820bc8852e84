/*
 * Maps a requested view interface type to a newly created WinForms control, so each request gets
 * its own instance. GetService only forwards to CreateWindowsForms, which tests the type against a
 * fixed chain of interfaces. Any type not in that chain throws NotImplementedException with the
 * type's name.
 */
using System;

namespace Editors
{
    public class ControlFactory: IViewFactory
    {
        public object GetService(Type objectType)
        {
            return CreateWindowsForms(objectType);
        }


        /// <summary>
        /// Matching uses exact Type equality, so a class or a derived interface passed in does not
        /// match and ends in the exception.
        /// </summary>
        private object CreateWindowsForms(Type objectType)
        {
            if (objectType == typeof(IFilterEditor))
            {
                return new FilterEditor();
            }
            else if (objectType == typeof(IFilterViewer))
            {
                return new FilterViewer();
            }
            else if (objectType == typeof(IMasterViewer))
            {
                return new MasterViewer();
            }
            else if (objectType == typeof(IMasterEditor))
            {
                return new MasterEditor();
            }
            else if (objectType == typeof(IContainerView2))
            {
                return new ReduceExpandContainer();
            }
            else if (objectType == typeof(IExpandableContainer))
            {
                return new ExpandableContainer();
            }
            else if (objectType == typeof(IGraphHost))
            {
                return new FilterGraphControl();
            }

            else if (objectType == typeof(IChartView))
            {
               // Chart views are not constructed here. The EqualizerFactory builds the component
               // graph, and its result is returned unchanged.
               var factory = new EqualizerFactory();
                return factory.CreateComponentGraph();
            }

            else if (objectType == typeof(IHostedControl))
            {
                return new ControlHost();
            }


            
            else throw new NotImplementedException(string.Format("Type {0} not supported", objectType.Name));

        }
    }
}
