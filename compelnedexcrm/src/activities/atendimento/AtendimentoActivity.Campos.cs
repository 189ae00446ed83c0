using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.domain.atendimento;
using System;

namespace com.pelnedex.crm.activities.atendimento
{
    public partial class AtendimentoActivity
    {
        /// <summary>
        /// Copies the form into the shared visit (RegraAtendimento.atendimento), starting one when
        /// the screen holds a new visit; the reverse of PreencheCampos.
        /// </summary>
        private void AssociaValoresCampos()
        {
            if (RegraAtendimento.atendimento == null)
            {
                RegraAtendimento.atendimento = new Atendimento();
            }

            var atendimento = RegraAtendimento.atendimento;

            if (idAtendimento != null)
            {
                atendimento.idAtendimento = idAtendimento.Value;
            }
            if (parceiroSelecionado != null)
            {
                atendimento.idParceiro = parceiroSelecionado.idParceiro;
            }

            atendimento.contato = ovTXT_Contato.Text;

            if (tipoAtendimentoSelecionado != null)
            {
                atendimento.idTipoAtendimento = tipoAtendimentoSelecionado.idTipoAtendimento;
                atendimento.tipo_atendimento_descricao = tipoAtendimentoSelecionado.descricao;
            }

            // Dates are shown as short dates and times as "HH:mm" text, as PreencheCampos writes
            // them; an empty end date or time leaves the visit open.
            atendimento.dataInicio = Convert.ToDateTime(ovTXT_Data.Text);
            atendimento.horaInicio = ovTXT_Hora.Text;
            atendimento.dataFim = string.IsNullOrEmpty(ovTXT_DataTermino.Text) ? (DateTime?)null : Convert.ToDateTime(ovTXT_DataTermino.Text);
            atendimento.horaFim = string.IsNullOrEmpty(ovTXT_HoraTermino.Text) ? null : ovTXT_HoraTermino.Text;
            atendimento.endereco = ovTXT_Endereco.Text;

            if (localSelecionado != null)
            {
                atendimento.idLocal = localSelecionado.idLocal;
                atendimento.LocalDescricao = localSelecionado.descLocal;
            }
        }

        /// <summary>The partner picked on the screen (none before a pick).</summary>
        internal long? IDParceiroSelecionado => parceiroSelecionado?.idParceiro;

        /// <summary>The nearest of the partner's locations, whichever it is.</summary>
        private global::com.pelnedex.crm.domain.local.Local RetornaLocalMaisProximo()
        {
            return RetornaLocalMaisProximo(null);
        }
    }
}
