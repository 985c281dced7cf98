using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.Interfaces.Tasks;

namespace MIDALIA.Core.Models.Tasks
{
    /// <summary>
    /// A task of the area as the task pages show it; FilterStatus is the status it was given.
    /// </summary>
    public class BasicTaskModel : ITaskTemplateModel, INotifyPropertyChanged
    {
        private TaskStatusEnum filterStatus;

        public int Id { get; set; }

        public int TemplateId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Picture { get; set; }

        public string DisplayPicture => Picture;

        public DateTime DueAt { get; set; }

        public int ActionBubbleCount { get; set; }

        public TaskStatusEnum FilterStatus
        {
            get => filterStatus;
            set { filterStatus = value; OnPropertyChanged(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
