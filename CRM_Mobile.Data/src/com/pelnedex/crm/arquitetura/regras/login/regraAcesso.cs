using com.pelnedex.crm.arquitetura.repository.dcmenulog;
using System;


namespace com.pelnedex.crm.arquitetura.regras.login
{
    public class RegraAcesso
    {
        /// <summary>
        /// Grava o log do menu pressionado
        /// </summary>
        /// <param name="page"></param>
        public static void GravaLogMenu(string page)
        {
            if (arquitetura.cm.geral.MobileContext.Instance == null || arquitetura.cm.geral.MobileContext.Instance.getIdUsuario() == -1 || arquitetura.cm.geral.MobileContext.Instance.getIdFilial() == -1 || arquitetura.cm.geral.MobileContext.Instance.getIdPerfilAcessoWeb() == -1)
                return;

            try
            {
                string[] items = page.Split('.');
                var titulo = items[items.Length - 1];
                DCMenuLogRepository.Instance.Salvar(arquitetura.cm.geral.MobileContext.Instance.getIdUsuario(),
                    page,
                    titulo,
                    arquitetura.cm.geral.MobileContext.Instance.getIdPerfilAcessoWeb(),
                    arquitetura.cm.geral.MobileContext.Instance.getIdFilial());
            }
            catch (Exception ex)
            {
                var msg = ex.Message;

#if (DEBUG)
                System.Diagnostics.Debug.WriteLine("DCMenuLogRepository.Erro no método GravaLogMenu - " + msg);
#endif
            }
        }

        /// <summary>
        /// Grava o log do acesso do usuario
        /// </summary>
        /// <param name="versao"></param>
        /// <param name="plataforma"></param>
        /// <param name="dispositivo"></param>
        public static void GravaLogAcesso(string versao, string plataforma, string dispositivo)
        {
            if (arquitetura.cm.geral.MobileContext.Instance == null || arquitetura.cm.geral.MobileContext.Instance.getIdUsuario() == -1 || arquitetura.cm.geral.MobileContext.Instance.getIdFilial() == -1 || arquitetura.cm.geral.MobileContext.Instance.getIdPerfilAcessoWeb() == -1)
                return;

            try
            {
                arquitetura.repository.dcacessolog.DCAcessoLogRepository.Instance.Salvar(arquitetura.cm.geral.MobileContext.Instance.getIdUsuario(),
                    plataforma,
                    versao,
                    dispositivo,
                    arquitetura.cm.geral.MobileContext.Instance.getIdPerfilAcessoWeb(),
                    arquitetura.cm.geral.MobileContext.Instance.getIdFilial());
            }
            catch (Exception ex)
            {
                var msg = ex.Message;

#if (DEBUG)
                System.Diagnostics.Debug.WriteLine("DCMenuLogRepository.Erro no método GravaLogAcesso - " + msg);
#endif
            }
        }
    }
}
