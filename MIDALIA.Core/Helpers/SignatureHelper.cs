using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace MIDALIA.Core.Helpers
{
    /// <summary>
    /// What the signature pads of a sign page need: whether a second signature is asked for, and
    /// the commands the pads' reset buttons run.
    /// </summary>
    public class SignatureHelper
    {
        public SignatureHelper(bool isDoubleSignatureRequired, Action reset)
        {
            IsDoubleSignatureRequired = isDoubleSignatureRequired;
            ResetSignatureCommand = new Command(reset);
            ResetSignature2Command = new Command(reset);
        }

        public bool IsDoubleSignatureRequired { get; }

        public ICommand ResetSignatureCommand { get; }

        public ICommand ResetSignature2Command { get; }
    }
}
