namespace Rewired {
    using Rewired.Utils.Interfaces;
    
    /// <summary>
    /// Flight pedals controller template.
    /// </summary>
    public interface IFlightPedalsTemplate : IControllerTemplate {

        /// <summary>
        /// Left Pedal axis.
        /// </summary>
        IControllerTemplateAxis leftPedal { get; }

        /// <summary>
        /// Right Pedal axis.
        /// </summary>
        IControllerTemplateAxis rightPedal { get; }

        /// <summary>
        /// Slide button.
        /// </summary>
        IControllerTemplateAxis slide { get; }
    }
}
