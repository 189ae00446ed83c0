using System;

namespace com.pelnedex.crm.activities
{
    /// <summary>
    /// An action the screens offer in their action picker (abreSeletorAcao): its text and icon,
    /// and what it does, given the request code the screen it opens answers to.
    /// </summary>
    public class ItemSeletorAcao
    {
        public int requestCode { get; set; }
        public int icone { get; set; }
        public string texto { get; set; }
        public Action<int> acao { get; set; }

        public override string ToString() => texto;
    }
}
