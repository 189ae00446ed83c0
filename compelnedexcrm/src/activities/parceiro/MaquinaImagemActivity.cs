using System;

using Android.App;
using Android.Content.PM;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.maquinaimagem;
using com.pelnedex.crm.domain.maquinaimagem;

using CRM.DAO;

namespace com.pelnedex.crm.activities.parceiro
{
    /// <summary>
    /// One image of a machine of the partner held by RegraParceiro (extras "idMaquina" and
    /// "idMaquinaImagem", empty for a new image taken from the file in "pathImagem"), on the partner
    /// image screen. Saving and deleting change the machine's image list in memory through
    /// RegraMaquinaImagem; the partner's save writes it.
    /// </summary>
    [Activity(Label = "MaquinaImagemActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MaquinaImagemActivity : ParceiroImagemActivity
    {
        private MaquinaImagem maquinaImagem;
        private long idMaquina;

        protected override int Formulario => Resource.Layout.form_maquinaimagem;

        protected override int TituloSeletor => Resource.String.maquina_imagem;

        protected override bool TemImagem => maquinaImagem != null;

        protected override bool CarregaImagem()
        {
            idMaquina = Convert.ToInt64(Intent.GetStringExtra("idMaquina"));
            if (string.IsNullOrEmpty(Intent.GetStringExtra("idMaquinaImagem")))
                return true;
            var tuple = RegraMaquinaImagem.FindMaquinaImagem(Convert.ToInt64(Intent.GetStringExtra("idMaquinaImagem")), idMaquina, true);
            if (!tuple.Item2)
            {
                DCUtils.MostraMensagem(string.Empty, tuple.Item3);
                return false;
            }
            maquinaImagem = tuple.Item1;
            MostraImagem(maquinaImagem.imagem, maquinaImagem.observacao);
            return true;
        }

        protected override string ExcluiImagem() => RegraMaquinaImagem.Excluir(maquinaImagem.idMaquinaImagem, idMaquina, true).Item2;

        protected override Tuple<bool, string> GravaImagem(byte[] imagem, string observacao)
        {
            if (maquinaImagem == null)
                maquinaImagem = new MaquinaImagem { dataCadastro = Contexto.Instance.DataHoraAtual, imagemNome = System.IO.Path.GetFileName(pathImagem) };

            maquinaImagem.idMaquina = idMaquina;
            maquinaImagem.imagem = imagem;
            maquinaImagem.observacao = observacao;
            return RegraMaquinaImagem.SalvarOuAtualizar(maquinaImagem, true);
        }
    }
}
