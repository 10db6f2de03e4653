/*
 * Shared base for the mapped rows that raises PropertyChanging and PropertyChanged on behalf of
 * the subclass setters.
 */
using System.ComponentModel;

namespace MiniJi.DataBase
{
    public class BaseModel<T> : INotifyPropertyChanged, INotifyPropertyChanging
    {

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Sends t as the sender, so handlers see the derived model. With no subscriber the call
        /// does nothing.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName, T t)
        {
            if (PropertyChanged != null)
                PropertyChanged(t, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region INotifyPropertyChanging 成员

        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Subclass setters call this before writing the field, so handlers still see the old
        /// value.
        /// </summary>
        public void NotifyPropertyChanging(string propertyName, T t)
        {
            if (PropertyChanging != null)
                PropertyChanging(t, new PropertyChangingEventArgs(propertyName));
        }
        #endregion

    }
}
