using System;

namespace ProcessMonitor
{
    /// <summary>
    /// One watch task. The service's Monitoring loop acts on its numeric codes.
    /// </summary>
    public class Task
    {
        private int taskID;        
        private string taskName;
        private int processType;
        private string processName;
        private string processPath;
        private int conditions;
        private string conditionsValue;
        private int method;
        private int timer;
        private int isActive;
        private DateTime lastUpdateTime;

        public int TaskID
        {
            get { return taskID; }
            set { this.taskID = value; }
        }

        public string TaskName
        {
            get { return taskName; }
            set { this.taskName = value; }
        }

        /// <summary>
        /// 0进程；1服务
        /// </summary>
        public int ProcessType
        {
            get { return processType; }
            set { this.processType = value; }
        }
        /// <summary>
        /// 对于进程是进程名；如果是服务，是服务名
        /// </summary>
        public string ProcessName
        {
            get { return processName; }
            set { this.processName = value; }
        }
        /// <summary>
        /// For a process task this is what gets launched. For a service task, the file name without
        /// extension is the process whose memory is checked.
        /// </summary>
        public string ProcessPath
        {
            get { return processPath; }
            set { this.processPath = value; }
        }
        /// <summary>
        /// 0无条件，1内存
        /// </summary>
        public int Conditions
        {
            // Only 1 turns on the memory check. Any other value means no condition.
            get { return conditions; }
            set { this.conditions = value; }
        }

        /// <summary>
        /// 如果conditions=1 ,就是内存大小，kb；默认0 
        /// 单位KB
        /// </summary>
        public string ConditionsValue
        {
            // Read as a long and multiplied by 1024 before comparing with bytes, e.g. "51200"
            // becomes 52,428,800.
            get { return conditionsValue; }
            set { this.conditionsValue = value; }
        }
        /// <summary>
        /// 0强制重启；1重启计算机；2强制重启计算机；默认0
        /// </summary> 
        public int Method
        {
            // Also applies when a watched process is missing, so 1 or 2 reboots the machine in
            // that case too.
            get { return method; }
            set { this.method = value; }
        }

        /// <summary>
        /// 监视间隔，单位：秒；默认10
        /// </summary>
        public int Timer
        {
            // Multiplied by 1000 for the wait between passes. 0 means checks run back to back.
            get { return timer; }
            set { this.timer = value; }
        }

        /// <summary>
        /// 是否活动，0：否；1：是；默认0
        /// </summary>
        public int IsActive
        {
            get { return isActive; }
            set { this.isActive = value; }
        }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public DateTime LastUpdateTime
        {
            get { return lastUpdateTime; }
            set { this.lastUpdateTime = value; }
        }

    }
}
