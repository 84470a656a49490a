/*
 * Holds three strings for one image: its URI, file name and card side. Each setter stores the
 * value only when it differs from the current one, and does nothing else.
 */
namespace ZXPToolBox.Helpers {
    public class Images {
        private string _imageURI;
        private string _fileName;
        /// <summary>
        /// Backing field for CardSide.
        /// </summary>
        private string Side;

        public string ImageURI {
            get { return _imageURI; }
            set {
                if (value != _imageURI) {
                    _imageURI = value;
                }
            }
        }

        public string FileName {
            get { return _fileName; }
            set {
                if (value != _fileName) {
                    _fileName = value;
                }
            }
        }

        public string CardSide {
            get { return Side; }
            set {
                if (value != Side)
                {
                    Side = value;
                }
            }
        }
    }
}
