using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.dcerroscript;
using com.pelnedex.crm.domain.item;

namespace com.pelnedex.crm.activities.sincronizacao
{
    public partial class SincronizacaoActivity
    {
        /// <summary>Name of the file, in the sync's log folder, that lists the scripts that failed on the device.</summary>
        public const string ARQUIVO_SCRIPTS_COM_ERRO = "scripts_com_erro.log";

        /// <summary>
        /// After a sync: the scripts that failed on this device (DCERROSCRIPT) are written to the
        /// log folder the sync sends to the server, and the processing list says how many there
        /// are. Nothing is written when none failed.
        /// </summary>
        private Task VerificarScripts(string pastaLogs)
        {
            return Task.Run(() =>
            {
                try
                {
                    var erros = DCErroScriptRepository.Instance.findDCErroScript();
                    if (erros == null || erros.Count == 0)
                        return;

                    Directory.CreateDirectory(pastaLogs);
                    var texto = new StringBuilder();
                    foreach (var erro in erros)
                    {
                        texto.AppendLine(string.Format("[{0:yyyy-MM-dd HH:mm:ss}] {1}", DateTime.Now, erro.idDCErroScript));
                        texto.AppendLine(erro.script);
                        texto.AppendLine(erro.erro);
                    }
                    File.AppendAllText(Path.Combine(pastaLogs, ARQUIVO_SCRIPTS_COM_ERRO), texto.ToString());

                    AtualizaProcessamentoNewSncy(new ItemSinc { descricao = string.Format(GetString(Resource.String.msg_scripts_com_erro), erros.Count), erro = true });
                }
                catch (Exception ex)
                {
                    DCUtils.EnviaInsights(ex, "VerificarScripts");
                }
            });
        }
    }
}
