/*
 * Adds an INotifyPropertyChanged event to ProgZoneMapModel. OnPropertyChanged fills in the
 * caller's member name when none is passed, and nothing in this class calls it.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace HydraCrossPlatform.ViewModels.UIModels
{
    public class ProgZonesOuputModules: ProgZoneMapModel, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
