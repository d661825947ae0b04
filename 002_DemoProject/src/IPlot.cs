    /// <summary>
    /// 接口：剧情
    /// </summary> 
    public interface IPlot
    {
        /// <summary>
        /// 初始化剧情参数
        /// </summary> 
        void InitializePlot();
        
        /// <summary>
        /// 添加剧情
        /// </summary> 
        void AddStoryline();

        /// <summary>
        /// 消耗剧情
        /// </summary>
        bool ConsumeStoryline(int value);
        
        /// <summary>
        /// 剧情参数存档
        /// </summary> 
        void StorageConsumption();

        /// <summary>
        /// 获取推测剧情
        /// </summary>
        int TipTheLookPlot();
    }
