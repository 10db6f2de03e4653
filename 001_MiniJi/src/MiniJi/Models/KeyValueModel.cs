using System.Collections.Generic;
namespace MiniJi.Models
{
    /// <summary>
    /// 键值对模型
    /// </summary>
    public class KeyValueModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public KeyValueModel()
        {

        }
        /// <summary>
        /// 键值
        /// </summary>
        public int Key { get; set; }

        /// <summary>
        /// 显示的文本
        /// </summary>
        public string Value { get; set; }

        public bool IsDefault { get; set; }

        /// <summary>
        /// 级别
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 父级ID号
        /// </summary>
        public int ParentID { get; set; }

        /// <summary>
        /// 类型：1-收入，2-支出
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// 图片路径
        /// </summary>
        public string ImageUrl { get; set; }
        /// <summary>
        /// 子模型列表
        /// </summary>
        private List<KeyValueModel> _childrenList;

        /// <summary>
        /// 子模型列表
        /// </summary>
        public List<KeyValueModel> ChildrenList
        {
            get
            {
                // Created on first read, so the getter never hands back null and callers can add
                // children straight away.
                if (_childrenList == null)
                {
                    _childrenList = new List<KeyValueModel>();
                }
                return _childrenList;
            }
            set
            {
                // Null may be assigned; the next read then replaces it with a new empty list.
                _childrenList = value;
            }
        }
    }
}
