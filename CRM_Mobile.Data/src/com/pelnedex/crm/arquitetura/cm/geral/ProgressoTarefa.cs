using System;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// Progress of a task of a known number of steps (for a progress bar): each
    /// ExecutarProgresso marks one step done and reports steps done and total.
    /// </summary>
    public class ProgressoTarefa
    {
        public ProgressoTarefa(int total)
        {
            this.total = total;
        }

        public int total { get; private set; }

        public int executados { get; private set; }

        /// <summary>
        /// Percent done, 0 to 100; a task of no steps is done.
        /// </summary>
        public int percentual
        {
            get { return total <= 0 ? 100 : Math.Min(100, executados * 100 / total); }
        }

        /// <summary>
        /// Raised after each step with steps done and total.
        /// </summary>
        public event Action<int, int> Progresso;

        public void ExecutarProgresso()
        {
            if (executados < total)
                executados++;
            Progresso?.Invoke(executados, total);
        }
    }
}
