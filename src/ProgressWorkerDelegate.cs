/*
 * Declares a callback signature for work that receives a progress context.
 */
using Infusion.ViewModels;

namespace Infusion.SyneLin
{
    public delegate void ProgressWorkerDelegate (IProgressContext progressContext);
}
