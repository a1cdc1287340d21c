/*
 * A plan slot holding up to 50 tasks filled from one battle action, plus an angle that rotates the
 * tasks' target offsets around aimPos. A totalTask above zero marks the plan busy. Clear frees it
 * only once every task is inactive, and Update turns it by rotateSpeed radians per 1000 time
 * units.
 */
using Microsoft.Xna.Framework;
using System.Runtime.CompilerServices;
using com.talrerex.HurricaneXOL.Protocols;
using Engine.Base;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    public struct BattleProject
    {
        public Vector3 aimPos;          // 此計劃中所影響的座標軸, 比如: 攻擊的目標, 或是要移動到的新座標
        public int totalTask;           // 這次航向的所有任務

        public BattleTask[] tasks;

        public float rotateSpeed;

        // 本次計畫, 連貫使用的 battle unit
        public int connnectSticker;

        public long totalTime;          // 預估計畫全部執行完成的時間

        public float rotate;        // 旋轉角

        [MethodImpl(MethodImplOptions.NoInlining)]public void Init()
        {
            aimPos = Vector3.Zero;
            totalTask = 0;
            tasks = new BattleTask[50];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public bool IsActive()
        {
            if (totalTask <= 0)
            {
                return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public bool Clear(ref BattleGroup group)
        {
            //
            // 剛開始的前幾個 frame, 這是還沒有使用的 project, 因此 task 應該都是未使用狀態
            //
            for (int i = 0; (i < totalTask); i = (i + 1))
            {
                if (tasks[i].active)
                {
                    return false;
                }
            }

            // 任務已經做完, 將 task 所佔用到的紀錄取消, 有讓之後其他計劃繼續使用的機會
            for (int i = 0; (i < totalTask); i = (i + 1))
            {
                // Returns each task's slot to WaitOrders; slots already Empty, such as those of
                // killed units, stay Empty because ChangeState refuses them.
                group.ChangeState(tasks[i].lineID, tasks[i].posID, BattlePosState.WaitOrders);
            }

            totalTask = 0;
            totalTime = 0;
            rotateSpeed = 0f;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public void Update(long timePassed)
        {
            if (!IsActive())
            {
                return;
            }
            if (rotateSpeed == 0f)
            {
                return;
            }

            // Example: rotateSpeed 0.5 and timePassed 100 add 0.05 radians.
            rotate += (rotateSpeed * timePassed) / 1000f;
        }

        /// <summary>
        /// Rotates toPos in the XY plane by rotate and keeps Z: (10, 0, z) with rotate π/2 becomes
        /// about (0, 10, z), approximately because the fast trig functions are used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public Vector3 CurTaskPos(int taskID)
        {
            Vector3 relPos = tasks[taskID].toPos;

            float length = Common.GetDistance(relPos.X, relPos.Y);
            float radian = FastFunctions.FastAtan2(relPos.Y, relPos.X);

            relPos.X = length * FastFunctions.Instance.FastCos(rotate + radian);
            relPos.Y = length * FastFunctions.Instance.FastSin(rotate + radian);

            return relPos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public Vector3 CurAbsTaskPos(int taskID)
        {
            return aimPos + CurTaskPos(taskID);
        }
    }
}
