/*
 * Bindable view model with only an empty constructor, so it adds no state or commands to
 * BindableBase.
 */
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Validator.AtaValidatorSettings;
using Syranex.Ata.Validator.Read;
using Syranex.Ata.Validator.Services;
using NLog;
using Prism.Mvvm;

namespace Syranex.Ata.Validator.ViewModels
{
    public class ValidationViewModel : BindableBase
    {


        public ValidationViewModel()
        {
           
        }
    }
}
