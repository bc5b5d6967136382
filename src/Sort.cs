using System.Collections;

/// <summary>
/// Orders operations ascending by their computed result, for use with non-generic sorts such as
/// ArrayList.Sort; x and y must be OperationsValors or the cast throws.
/// </summary>
public class OperationComparer : IComparer{
    public int Compare(object x, object y){
        OperationGenerator.OperationsValors operationX = (OperationGenerator.OperationsValors)x;
        OperationGenerator.OperationsValors operationY = (OperationGenerator.OperationsValors)y;

        // Any operator other than '+' or '-' leaves the result at 0, so such operations sort as if
        // they equal 0.
        int resultX = 0;
        int resultY = 0;

        // Calcula o resultado da operação X
        if (operationX.operation == '+'){
            // Operands 0 and 1 are indexed directly, so each operation must carry at least two
            // operands; with fewer this throws. Example: '+' with 7 and 5 gives 12.
            resultX = operationX.operands[0] + operationX.operands[1];
        } else if (operationX.operation == '-'){
            resultX = operationX.operands[0] - operationX.operands[1];
        }

        // Calcula o resultado da operação Y
        if (operationY.operation == '+'){
            resultY = operationY.operands[0] + operationY.operands[1];
        } else if (operationY.operation == '-'){
            resultY = operationY.operands[0] - operationY.operands[1];
        }

        // Compara os resultados das operações
        return resultX.CompareTo(resultY);
    }
}

public class ClockComparer : IComparer{
    public int Compare(object x, object y){
        string clockX = (string)x; 
        string clockY = (string)y; 

        // Divide a string de horário no formato "hora:minuto"
        string[] partsX = clockX.Split(':');
        string[] partsY = clockY.Split(':');

        // Obtém as horas e os minutos separadamente
        int hourX = int.Parse(partsX[0]);
        int minuteX = int.Parse(partsX[1]);
        int hourY = int.Parse(partsY[0]);
        int minuteY = int.Parse(partsY[1]);

        // Converte o horário em minutos totais
        int totalMinutesX = hourX * 60 + minuteX;
        int totalMinutesY = hourY * 60 + minuteY;

        // Compara os valores em minutos
        return totalMinutesX.CompareTo(totalMinutesY);
    }
}

public class ReverseClockComparer : IComparer{
    public int Compare(object x, object y){
        string clockX = (string)x; 
        string clockY = (string)y; 

        // Divide a string de horário no formato "hora:minuto"
        string[] partsX = clockX.Split(':');
        string[] partsY = clockY.Split(':');

        // Obtém as horas e os minutos separadamente
        int hourX = int.Parse(partsX[0]);
        int minuteX = int.Parse(partsX[1]);
        int hourY = int.Parse(partsY[0]);
        int minuteY = int.Parse(partsY[1]);

        // Converte o horário em minutos totais
        int totalMinutesX = hourX * 60 + minuteX;
        int totalMinutesY = hourY * 60 + minuteY;

        // Compara os valores em minutos
        return totalMinutesY.CompareTo(totalMinutesX);
    }
}

public class ReverseOperationComparer : IComparer{
    public int Compare(object x, object y){
        OperationGenerator.OperationsValors operationX = (OperationGenerator.OperationsValors)x;
        OperationGenerator.OperationsValors operationY = (OperationGenerator.OperationsValors)y;

        int resultX = 0;
        int resultY = 0;

        // Calcula o resultado da operação X
        if (operationX.operation == '+'){
            resultX = operationX.operands[0] + operationX.operands[1];
        } else if (operationX.operation == '-'){
            resultX = operationX.operands[0] - operationX.operands[1];
        }

        // Calcula o resultado da operação Y
        if (operationY.operation == '+'){
            resultY = operationY.operands[0] + operationY.operands[1];
        } else if (operationY.operation == '-'){
            resultY = operationY.operands[0] - operationY.operands[1];
        }

        // Compara os resultados das operações
        return resultY.CompareTo(resultX);
    }
}
