using System;

namespace com.pelnedex.crm.utils.enuns
{
    /// <summary>
    /// Message key (translation tag) of a request status.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumStatusSolicitacao : Attribute
    {
        public string TagTraducao { get; private set; }

        public EnumStatusSolicitacao(string tagTraducao)
        {
            this.TagTraducao = tagTraducao;
        }
    }
}
