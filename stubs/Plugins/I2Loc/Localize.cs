// Stand-in for I2 Localization: the Localize component, which shows its term's translation on the UILabel beside it.
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        [SerializeField] string mTerm = string.Empty;

        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value); }
        }

        public void SetTerm(string term)
        {
            mTerm = term;
            OnLocalize();
        }

        void OnEnable()
        {
            OnLocalize();
        }

        public void OnLocalize()
        {
            if (string.IsNullOrEmpty(mTerm)) return;
            UILabel label = GetComponent<UILabel>();
            if (label != null) label.text = LocalizationManager.GetTermTranslation(mTerm);
        }
    }
}
