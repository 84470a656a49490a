/*
 * Holds one image's URI, file name and card side as data a view can bind to. Only CardSide raises
 * PropertyChanged, through OnPropertyChanged, and only when the new value differs from the stored
 * one. ImageURI and FileName store a differing value without raising any event.
 */
using System.ComponentModel;

namespace ZXPToolbox.ViewModel
{
    /// <summary>
    /// 管理图像文件数据的类
    /// </summary>
    public class Images : INotifyPropertyChanged
    {
        private string _imageURI;
        private string _fileName;
        /// <summary>
        /// Backing field for CardSide, read and written only through that property.
        /// </summary>
        private string Side;

        /// <summary>
        /// 属性更改事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 图像URI
        /// </summary>
        public string ImageURI
        {
            get { return _imageURI; }
            set
            {
                if (value != _imageURI)
                {
                    _imageURI = value;
                }
            }
        }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (value != _fileName)
                {
                    _fileName = value;
                }
            }
        }

        /// <summary>
        /// 卡片层面
        /// </summary>
        public string CardSide
        {
            get { return Side; }
            set
            {
                if (value != Side)
                {
                    Side = value;
                    // The name is a string literal, so it must be updated if CardSide is renamed.
                    OnPropertyChanged("CardSide");
                }
            }
        }

        /// <summary>
        /// 引发属性值更改事件
        /// </summary>
        /// <param name="name">属性名称。</param>
        protected void OnPropertyChanged(string name)
        {
            // The delegate is copied to a local first so that a handler removed between the null
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

    }
}
