/*
 * Holds one simulated sensor reading as string properties, which get serialized to JSON and sent
 * as a message body.
 */
namespace GarneDex
{
    class Component
    {
        public string Id { get; set; }
        public string Machine_Id { get; set; }
        public string Component_Name { get; set; }
        public string Component_Type { get; set; }
        public string Component_Value { get; set; }
        /// <summary>
        /// Arguments map in order to Id, Machine_Id, Component_Name, Component_Type and
        /// Component_Value, with no checks.
        /// </summary>
        public Component(string id, string m_id, string cn, string ct, string cv)
        {
            this.Id = id;
            this.Machine_Id = m_id;
            this.Component_Name = cn;
            this.Component_Type = ct;
            this.Component_Value = cv;
        }
    }
}
