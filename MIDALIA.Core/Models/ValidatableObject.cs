using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using MIDALIA.Core.Extensions;

namespace MIDALIA.Core.Models
{
    /// <summary>
    /// A value a page edits, with the rules it must meet: Validate checks them and keeps the
    /// translated messages of those it fails in Errors.
    /// </summary>
    public class ValidatableObject<T> : INotifyPropertyChanged
    {
        private readonly List<(Func<T, bool> IsMet, string MessageKey)> rules = new List<(Func<T, bool>, string)>();
        private T value;
        private List<string> errors = new List<string>();
        private bool isValid = true;

        public ValidatableObject()
        {
            ValidateDel = Validate;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public T Value { get => value; set => Set(ref this.value, value); }

        public List<string> Errors { get => errors; private set => Set(ref errors, value); }

        public bool IsValid { get => isValid; private set => Set(ref isValid, value); }

        /// <summary>
        /// Validate, for the entry that runs it.
        /// </summary>
        public Func<bool> ValidateDel { get; }

        public ValidatableObject<T> Rule(Func<T, bool> isMet, string messageKey)
        {
            rules.Add((isMet, messageKey));
            return this;
        }

        public bool Validate()
        {
            Errors = rules.Where(r => !r.IsMet(Value)).Select(r => r.MessageKey.GetValueFromDictionary()).ToList();
            IsValid = Errors.Count == 0;
            return IsValid;
        }

        private void Set<TField>(ref TField field, TField newValue, [CallerMemberName] string name = null)
        {
            field = newValue;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
